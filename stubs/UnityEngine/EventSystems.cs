// Stand-in for Unity's UI event system: the current EventSystem, screen-rect raycasts against UI objects, EventTrigger callbacks.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current => systems.Count > 0 ? systems[systems.Count - 1] : null; // the last enabled one

        void OnEnable() => systems.Add(this);
        void OnDisable() => systems.Remove(this);
        internal static void Reset() => systems.Clear();

        // UI objects (active, enabled Graphics and Selectables) whose anchor rect on the screen holds the pointer, each object once.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<GameObject>();
            foreach (var b in Host.Live<Behaviour>())
            {
                if (!(b is Graphic || b is Selectable) || !b.enabled || hits.Contains(b.gameObject)) continue;
                var rt = b.GetComponent<RectTransform>();
                if (!rt) continue;
                var r = Rect.MinMaxRect(rt.anchorMin.x * Screen.width, rt.anchorMin.y * Screen.height, rt.anchorMax.x * Screen.width, rt.anchorMax.y * Screen.height);
                if (eventData.position.x >= r.xMin && eventData.position.x <= r.xMax && eventData.position.y >= r.yMin && eventData.position.y <= r.yMax)
                    hits.Add(b.gameObject);
            }
            // Hits keep creation order here, while Unity sorts raycast results so the frontmost
            // object comes first.
            foreach (var go in hits) raycastResults.Add(new RaycastResult { gameObject = go });
        }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    public class EventTrigger : MonoBehaviour
    {
        [System.Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [field: SerializeField] public List<Entry> triggers { get; set; } = new List<Entry>();
    }
}
