// Stands in for Unity's VerticalLayoutGroup (only its padding), RectOffset and Canvas. Nothing is laid out or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
}
