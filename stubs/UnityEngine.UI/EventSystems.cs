// Stand-in for UnityEngine.EventSystems: pointer and drag handler interfaces and event data, delivered by EngineHost.
namespace UnityEngine.EventSystems
{
    /// <summary>Marker of every event handler interface.</summary>
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>The host's event system; there is one, reached through current.</summary>
    public class EventSystem
    {
        private static readonly EventSystem s_Current = new EventSystem();
        public static EventSystem current { get { return s_Current; } }
    }

    /// <summary>Data of any UI event.</summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    /// <summary>Data of a pointer event: where it is, where it was pressed, how far it moved this step.</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public bool dragging { get; set; }
    }
}
