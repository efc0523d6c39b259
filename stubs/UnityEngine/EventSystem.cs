// Stand-in for the engine's event system (UnityEngine.EventSystems): the current EventSystem, pointer data and handler interfaces.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        // Stand-in only: what IsPointerOverGameObject answers; a test may set it.
        public bool pointerOverGameObject;

        public bool IsPointerOverGameObject() => pointerOverGameObject;
        public bool IsPointerOverGameObject(int pointerId) => pointerOverGameObject;

        void OnEnable() => current = this;
        void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    public abstract class BaseEventData
    {
        protected BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}
