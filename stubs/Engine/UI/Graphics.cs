// Stands in for Unity's UI graphics (UnityEngine.UI): Graphic, Image, RawImage, Text. Nothing is drawn; each keeps
// what it shows in serialized fields, so Instantiate copies it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
