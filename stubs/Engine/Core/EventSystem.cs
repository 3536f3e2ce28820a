// Stands in for part of the Unity engine: UnityEngine.EventSystems, driven by the host (hover; a press selects).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
    }

    public class EventSystem : UIBehaviour
    {
        internal static EventSystem instance;

        // Never null: one event system, on no object.
        public static EventSystem current => instance ??= new EventSystem();

        public GameObject currentSelectedGameObject { get; set; }
        public GameObject hovered { get; set; }

        public bool IsPointerOverGameObject() => hovered != null;

        // A press selects the interactable selectable under the pointer; a press anywhere else deselects.
        internal void Press() =>
            currentSelectedGameObject = hovered != null && hovered.GetComponent<UI.Selectable>() is UI.Selectable s && s.interactable ? hovered : null;

        // Host side: the pointer enters / leaves go; its pointer handlers are called.
        public static void Enter(GameObject go)
        {
            current.hovered = go;
            foreach (IPointerEnterHandler handler in go.GetComponents<IPointerEnterHandler>()) handler.OnPointerEnter(new PointerEventData(current));
        }

        public static void Exit(GameObject go)
        {
            if (current.hovered == go) current.hovered = null;
            foreach (IPointerExitHandler handler in go.GetComponents<IPointerExitHandler>()) handler.OnPointerExit(new PointerEventData(current));
        }
    }
}
