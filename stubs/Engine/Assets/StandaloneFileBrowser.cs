// Stands in for the asset-store native file browser (namespace SFB). No dialog opens: each panel answers with the
// paths the host queued with Queue (the user's choice), and nothing queued is a cancelled dialog.
using System;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        static string[] queued = new string[0];

        // Host helper (not the package's): the answer of the next panel.
        public static void Queue(params string[] paths) => queued = paths;

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect) =>
            OpenFilePanel(title, directory, new[] { new ExtensionFilter("", extension) }, multiselect);

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            string[] paths = Take();
            return multiselect || paths.Length <= 1 ? paths : new[] { paths[0] };
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            string[] paths = Take();
            return paths.Length > 0 ? paths[0] : "";
        }

        static string[] Take()
        {
            string[] paths = queued;
            queued = new string[0];
            return paths;
        }
    }
}
