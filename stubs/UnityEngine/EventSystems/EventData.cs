// Stand-in for Unity's UI event data (UnityEngine.EventSystems): what a handler receives with a
// pointer or selection event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        internal readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Which finger or mouse button this is.</summary>
        public int pointerId { get; set; }
        /// <summary>Screen position of the pointer, in pixels.</summary>
        public Vector2 position { get; set; }
        /// <summary>Movement since the last event of this pointer.</summary>
        public Vector2 delta { get; set; }
        /// <summary>Where the pointer went down.</summary>
        public Vector2 pressPosition { get; set; }
    }
}
