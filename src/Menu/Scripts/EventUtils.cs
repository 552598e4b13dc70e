/*
 * Adds a listener for one trigger type to an EventTrigger by wrapping it in a new entry; the
 * parameterless overload wraps the action and drops the event data.
 */
using UnityEngine;


    public class EventUtils : MonoBehaviour
    {
        public static void AddEventTrigger(UnityEngine.EventSystems.EventTrigger eventTrigger, UnityEngine.Events.UnityAction action, UnityEngine.EventSystems.EventTriggerType triggerType)
        {
            AddEventTrigger(eventTrigger, delegate(UnityEngine.EventSystems.BaseEventData eventData) { action.Invoke(); }, triggerType);
        }

		public static void AddEventTrigger(UnityEngine.EventSystems.EventTrigger eventTrigger, UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> action, UnityEngine.EventSystems.EventTriggerType triggerType)
        {
            UnityEngine.EventSystems.EventTrigger.TriggerEvent triggerEvent = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
			triggerEvent.AddListener(action);
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry
            {
                callback = triggerEvent,
                eventID = triggerType
            };
            // Every call appends a new entry, so adding twice for the same type runs the action
            // twice.
            eventTrigger.triggers.Add(entry);
        }
    }
