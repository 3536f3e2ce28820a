// Stands in for Unity's Sprite (only its texture) and Material (only its main texture).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }
}
