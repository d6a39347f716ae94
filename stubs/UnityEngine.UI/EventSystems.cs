// Stand-in for UnityEngine.EventSystems (Unity is not here): UIBehaviour, the EventSystem, event data and the handler interfaces the game implements; UI raycasts are not rebuilt (the host taps UI through `call` and onClick).
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentField;

        // Every UI scene has one; a scene built without it gets one on first use.
        public static EventSystem current
        {
            get { if (currentField == null) currentField = new GameObject("EventSystem").AddComponent<EventSystem>(); return currentField; }
            set => currentField = value;
        }

        protected override void OnEnable() { base.OnEnable(); currentField = this; }

        // No UI raycaster runs here, so no pointer is ever over a UI object.
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
