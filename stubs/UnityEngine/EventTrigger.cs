// Stand-in for the Unity engine: UnityEngine.EventSystems, EventTrigger and its pointer event entries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// This constructor takes no argument, unlike Unity's, which requires an EventSystem.
        /// </summary>
        public BaseEventData() { }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
        Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12,
        BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

        // The engine's pointer code fires the entries of one event type.
        internal void Fire(EventTriggerType id)
        {
            // Every entry gets a bare BaseEventData, whereas Unity passes pointer events a
            // PointerEventData.
            BaseEventData data = new BaseEventData();
            foreach (Entry e in m_Delegates.ToArray())
                if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
    }
}
