// Stand-in for UnityEngine.EventSystems (Unity is not here): UIBehaviour, the EventSystem, event data, EventTrigger and the handler interfaces the game implements; UI raycasts are not rebuilt (the host taps UI through `tap`, `call` and onClick).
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
            // Unity returns null here while no EventSystem is enabled; this stub creates one
            // instead.
            get { if (currentField == null) currentField = new GameObject("EventSystem").AddComponent<EventSystem>(); return currentField; }
            set => currentField = value;
        }

        protected override void OnEnable() { base.OnEnable(); currentField = this; }

        // No UI raycaster runs here, so no pointer is ever over a UI object.
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    // Holds the scene's pointer listeners; no pointer event reaches it here (the host's `call` runs them).
    public class EventTrigger : MonoBehaviour
    {
        [System.Serializable] public class TriggerEvent : UnityEngine.Events.UnityEvent<BaseEventData> { }
        /// <summary>
        /// Unity's EventTrigger.Entry also has an eventID naming the pointer event it answers; this
        /// stub's Entry holds only the callback.
        /// </summary>
        [System.Serializable]
        public class Entry
        {
            public TriggerEvent callback = new TriggerEvent();
        }
        [SerializeField] System.Collections.Generic.List<Entry> m_Delegates = new();
        public System.Collections.Generic.List<Entry> triggers => m_Delegates;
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
