// Namespaces that src/ only imports and never uses. Each holds one internal marker type: another assembly sees a
// namespace only through the types in it (an empty declaration leaves nothing in the metadata).

// Stands in for the Ookii.Dialogs package (native dialogs), imported by OptionsBeha.
namespace Ookii.Dialogs { internal static class NamespaceMarker { } }

// Stands in for the PDF viewer's internals, imported by ShowPersistentData.
namespace Paroxe.PdfRenderer.Internal.Viewer { internal static class NamespaceMarker { } }

// Stands in for .NET Framework remoting (in Unity's .NET 4.x profile, not in .NET 10), imported by Pointer.
namespace System.Runtime.Remoting.Messaging { internal static class NamespaceMarker { } }
