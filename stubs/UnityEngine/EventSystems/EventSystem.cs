// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current selection and the
// delivery of UI events to the handlers of an object. No screen raycast: the host names the object
// that a pointer is on (see the static Send helpers, which are not Unity API).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_systems = new List<EventSystem>();

        [System.NonSerialized] GameObject m_CurrentSelected;
        [System.NonSerialized] bool m_SelectionGuard;

        /// <summary>The active event system (the first enabled one), or null.</summary>
        public static EventSystem current
        {
            get
            {
                s_systems.RemoveAll(s => s == null);
                return s_systems.Count > 0 ? s_systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        void OnEnable() { if (!s_systems.Contains(this)) s_systems.Add(this); }
        void OnDisable() { s_systems.Remove(this); }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        /// <summary>Sends OnDeselect to the handlers of the old selection, then OnSelect to those of
        /// the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                GameObject old = m_CurrentSelected;
                if (old != null)
                    foreach (IDeselectHandler h in Handlers<IDeselectHandler>(old)) h.OnDeselect(pointer);
                m_CurrentSelected = selected;
                if (selected != null)
                    foreach (ISelectHandler h in Handlers<ISelectHandler>(selected)) h.OnSelect(pointer);
            }
            finally { m_SelectionGuard = false; }
        }

        // --- event delivery ---------------------------------------------------------------------

        /// <summary>The live components of the object that take that kind of event.</summary>
        internal static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var result = new List<T>();
            if (go == null || !go.activeInHierarchy) return result;
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                Behaviour b = c as Behaviour;
                if (h != null && (b == null || b.isActiveAndEnabled)) result.Add(h);
            }
            return result;
        }

        /// <summary>The object itself or its nearest parent that has a live handler of that kind.</summary>
        internal static GameObject HandlerInHierarchy<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        // --- not Unity API: pointer input delivered by the host or a test ---------------------

        static PointerEventData s_pointer;
        static GameObject s_pressed, s_dragged;

        static PointerEventData NewPointer(Vector2 position)
        {
            PointerEventData data = new PointerEventData(current);
            data.position = position;
            data.pressPosition = position;
            return data;
        }

        /// <summary>Not Unity API. A pointer goes down on that object at that screen position:
        /// the selection is cleared when it is not this object's, then OnPointerDown goes to the
        /// object or its nearest parent that handles it.</summary>
        public static void SendPointerDown(GameObject go, Vector2 position)
        {
            s_pointer = NewPointer(position);
            EventSystem system = current;
            if (system != null && system.m_CurrentSelected != null
                && HandlerInHierarchy<ISelectHandler>(go) != system.m_CurrentSelected)
                system.SetSelectedGameObject(null, s_pointer);
            s_pressed = HandlerInHierarchy<IPointerDownHandler>(go);
            s_dragged = HandlerInHierarchy<IDragHandler>(go);
            if (s_pressed != null)
                foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(s_pressed)) h.OnPointerDown(s_pointer);
        }

        /// <summary>Not Unity API. The pointer pressed by SendPointerDown moves to that screen
        /// position: OnDrag goes to the object that took the drag at the press.</summary>
        public static void SendDrag(Vector2 position)
        {
            if (s_pointer == null) return;
            s_pointer.delta = position - s_pointer.position;
            s_pointer.position = position;
            if (s_dragged != null)
                foreach (IDragHandler h in Handlers<IDragHandler>(s_dragged)) h.OnDrag(s_pointer);
        }

        /// <summary>Not Unity API. The pressed pointer is released at that screen position:
        /// OnPointerUp goes to the object that took the press.</summary>
        public static void SendPointerUp(Vector2 position)
        {
            if (s_pointer == null) return;
            s_pointer.delta = position - s_pointer.position;
            s_pointer.position = position;
            if (s_pressed != null)
                foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(s_pressed)) h.OnPointerUp(s_pointer);
            s_pointer = null;
            s_pressed = null;
            s_dragged = null;
        }

        /// <summary>Not Unity API. A tap on that object: pointer down, pointer up, then OnPointerClick
        /// to the object or its nearest parent that handles it.</summary>
        public static void SendClick(GameObject go)
        {
            Vector2 position = Vector2.zero;
            SendPointerDown(go, position);
            PointerEventData data = s_pointer;
            SendPointerUp(position);
            GameObject clicked = HandlerInHierarchy<IPointerClickHandler>(go);
            if (clicked != null)
                foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(clicked)) h.OnPointerClick(data);
        }
    }
}
