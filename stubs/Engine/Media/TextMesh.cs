// Stands in for Unity's TextMesh (3D text). Nothing is drawn; it keeps its text.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
    }
}
