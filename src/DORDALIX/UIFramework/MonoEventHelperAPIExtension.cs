/*
 * Extension methods on GameObject and Component that attach callbacks to a MonoEventListener,
 * adding that component on first use and keeping one per GameObject. An enum value picks the
 * event: it is formatted into a property name, and that property is read through reflection, so
 * each enum name must match a public On…Event property of the listener. Adding always re-enables
 * the component. Removing disables it once the listener's total count reaches zero, and removing
 * all clears every event and disables it. The Component overloads only forward to the GameObject
 * ones.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace DORDALIX.UIFramework
{
    public static class MonoEventHelperAPIExtension
    {
        /// <summary>
        /// Resolves the MonoEvent for an enum value; for example Update gives the name
        /// "OnUpdateEvent". It returns false with an error log when no such public instance
        /// property exists, and returns false without a log when the property's value is not a
        /// MonoEvent.
        /// </summary>
        private static bool GetMonoEvent(MonoEventType eventType, MonoEventListener listener,
            out MonoEvent monoEvent)
        {
            string eventName = $"On{eventType}Event";
            PropertyInfo property = listener.GetType().GetProperty(eventName, BindingFlags.Instance | BindingFlags.Public);
            if (property == null)
            {
                Debug.LogError("MonoEventListener does not have event property: " + eventName);
                monoEvent = null;
                return false;
            }

            // Reading the property runs its getter, which on MonoEventListener creates the event
            // if it does not exist yet, so a successful lookup yields a usable instance even
            // before anything was added.
            if (property.GetValue(listener) is MonoEvent monoEventInstance)
            {
                monoEvent = monoEventInstance;
                return true;
            }

            monoEvent = null;
            return false;
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="eventType"></param>
        /// <param name="triggerEvent"></param>
        /// <param name="args"></param>
        public static void AddMonoEventListener(this GameObject gameObject, MonoEventType eventType,
            Action<object[]> triggerEvent, params object[] args)
        {
            // Reuses the listener already on the GameObject, so every add on the same object
            // shares one component and its events.
            MonoEventListener listener = gameObject.GetComponent<MonoEventListener>();
            if (listener == null)
            {
                listener = gameObject.AddComponent<MonoEventListener>();
            }

            // Needed because a removal may have disabled the component, and Unity does not call
            // Update, LateUpdate or FixedUpdate on a disabled behaviour.
            listener.enabled = true;
            if (GetMonoEvent(eventType, listener, out MonoEvent monoEvent))
            {
                // Adding a delegate that is already registered replaces its stored args instead of
                // adding a second entry, so it still fires once per trigger.
                monoEvent.AddListener(triggerEvent, args);
            }
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="eventType"></param>
        /// <param name="triggerEvent"></param>
        /// <param name="args"></param>
        public static void AddMonoEventListener(this Component component, MonoEventType eventType,
            Action<object[]> triggerEvent, params object[] args)
        {
            component.gameObject.AddMonoEventListener(eventType, triggerEvent, args);
        }

        /// <summary>
        /// 移除事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="eventType"></param>
        /// <param name="triggerEvent"></param>
        public static void RemoveMonoEventListener(this GameObject gameObject, MonoEventType eventType,
            Action<object[]> triggerEvent)
        {
            // Does not create a component: with no listener there is nothing registered to remove.
            MonoEventListener listener = gameObject.GetComponent<MonoEventListener>();
            if (listener == null)
            {
                return;
            }

            if (GetMonoEvent(eventType, listener, out MonoEvent monoEvent))
            {
                // The delegate is matched by equality, so the same delegate, or one with the same
                // method and target, must be passed; an unknown delegate is ignored.
                monoEvent.RemoveListener(triggerEvent);
                // The component is disabled only when all of its events are empty, not just this
                // one.
                if (listener.EventCount == 0)
                {
                    listener.enabled = false;
                }
            }
        }

        /// <summary>
        /// 移除事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="eventType"></param>
        /// <param name="triggerEvent"></param>
        public static void RemoveMonoEventListener(this Component component, MonoEventType eventType,
            Action<object[]> triggerEvent)
        {
            component.gameObject.RemoveMonoEventListener(eventType, triggerEvent);
        }

        /// <summary>
        /// 移除所有事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        public static void RemoveAllMonoEventListeners(this GameObject gameObject)
        {
            MonoEventListener listener = gameObject.GetComponent<MonoEventListener>();
            if (listener == null)
            {
                return;
            }

            // The component stays attached after this, and a later add enables it again.
            listener.RemoveAllListeners();
            listener.enabled = false;
        }

        /// <summary>
        /// 移除所有事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        public static void RemoveAllMonoEventListeners(this Component component)
        {
            component.gameObject.RemoveAllMonoEventListeners();
        }
    }
}
