/*
 * Keeps callbacks for Unity lifecycle messages. MonoEvent holds delegates, each with the argument
 * array it was registered with. MonoEventListener holds five such events, each created on first
 * read and triggered from the matching Unity message. The helper extensions read EventCount to
 * decide when to disable the component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DORDALIX.UIFramework
{
    public class MonoEvent
    {
        /// <summary>
        /// Keyed by delegate, so a delegate appears at most once. It stays null until the first
        /// AddListener, and Count reports 0 until then.
        /// </summary>
        private Dictionary<Action<object[]>, object[]> onTriggerEventDict;
        public int Count => onTriggerEventDict?.Count ?? 0;

        public void AddListener(Action<object[]> triggerEvent, params object[] args)
        {
            onTriggerEventDict ??= new Dictionary<Action<object[]>, object[]>();
            onTriggerEventDict[triggerEvent] = args;
        }

        public void RemoveListener(Action<object[]> triggerEvent)
        {
            onTriggerEventDict?.Remove(triggerEvent);
        }

        public void Trigger()
        {
            if (onTriggerEventDict == null)
            {
                return;
            }

            // Enumerates a copy, so callbacks may add or remove listeners during the pass without
            // the dictionary throwing; a callback removed mid-pass still runs this time.
            foreach (var (triggerEvent, args) in onTriggerEventDict.ToDictionary(kpv => kpv.Key, kpv => kpv.Value))
            {
                triggerEvent?.Invoke(args);
            }
        }
    }

    public class MonoEventListener : MonoBehaviour
    {
        private MonoEvent onMouseOverEvent;
        private MonoEvent onUpdateEvent;
        private MonoEvent onLateUpdateEvent;
        private MonoEvent onFixedUpdateEvent;
        private MonoEvent onDestroyEvent;

        public MonoEvent OnMouseOverEvent => onMouseOverEvent ??= new MonoEvent();
        public MonoEvent OnUpdateEvent => onUpdateEvent ??= new MonoEvent();
        public MonoEvent OnLateUpdateEvent => onLateUpdateEvent ??= new MonoEvent();
        public MonoEvent OnFixedUpdateEvent => onFixedUpdateEvent ??= new MonoEvent();
        public MonoEvent OnDestroyEvent => onDestroyEvent ??= new MonoEvent();

        /// <summary>
        /// The total of registered delegates across all five events.
        /// </summary>
        public int EventCount => OnMouseOverEvent.Count
            + OnUpdateEvent.Count
            + OnLateUpdateEvent.Count
            + OnFixedUpdateEvent.Count
            + OnDestroyEvent.Count;

        public void OnMouseOver() => OnMouseOverEvent?.Trigger();
        private void Update() => OnUpdateEvent?.Trigger();
        private void LateUpdate() => OnLateUpdateEvent?.Trigger();
        private void FixedUpdate() => OnFixedUpdateEvent?.Trigger();
        private void OnDestroy() => OnDestroyEvent?.Trigger();

        /// <summary>
        /// Drops the event objects rather than emptying them, so a MonoEvent reference fetched
        /// earlier keeps its callbacks but is no longer triggered; the next property read creates a
        /// fresh empty one.
        /// </summary>
        public void RemoveAllListeners()
        {
            onMouseOverEvent = null;
            onUpdateEvent = null;
            onLateUpdateEvent = null;
            onFixedUpdateEvent = null;
            onDestroyEvent = null;
        }
    }
}
