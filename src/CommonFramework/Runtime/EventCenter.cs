using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace CommonFramework.Runtime
{
    /// <summary>
    /// Listeners are keyed by the argument type, so every event with the same payload type shares
    /// one list.
    /// </summary>
    public static class EventCenter
    {
        private static Dictionary<Type, List<Delegate>> eventList = new Dictionary<Type, List<Delegate>>();

        /// <summary>
        ///     typeof(T) is Name of Event
        ///     result is the param of the function
        /// </summary>
        /// <param name="callback"> function of the event</param>
        [Obfuscation(Exclude = true, Feature = "renaming")]
        public static void StartListenToEvent<T>(Action<T> callback)
        {
            if (eventList.ContainsKey(typeof(T)))
            {
                // Duplicates are kept. The same callback added twice fires twice per trigger, and
                // each Stop removes one copy.
                eventList[typeof(T)].Add(callback);
            }
            else
            {
                var newList = new List<Delegate>();
                newList.Add(callback);
                eventList.Add(typeof(T), newList);
            }
        }
        /// <summary>
        /// This shares the same table as the generic overload, so an Action&lt;object&gt; stored
        /// under a type sits in that type's list.
        /// </summary>
        public static void StartListenToEvent(Action<object> callback, Type type)
        {
            if (eventList.ContainsKey(type))
            {
                eventList[type].Add(callback);
            }
            else
            {
                var newList = new List<Delegate>();
                newList.Add(callback);
                eventList.Add(type, newList);
            }
        }

        /// <summary>
        ///     typeof(T) is Name of Event
        /// </summary>
        /// <param name="callback"> function of the event</param>
        [Obfuscation(Exclude = true, Feature = "renaming")]
        public static void StopListenToEvent<T>(Action<T> callback)
        {
            if (eventList.ContainsKey(typeof(T)))
            {
                // Removing an unknown callback or type does nothing. Empty lists remain in the
                // table.
                eventList[typeof(T)].Remove(callback);
            }
        }
        
        public static void StopListenToEvent(Action<object> callback, Type type)
        {
            if (eventList.ContainsKey(type))
            {
                eventList[type].Remove(callback);
            }
        }
        
        /// <summary>
        /// typeof(T) is Name of Event
        /// </summary>
        /// <param name="args"> parameter </param>
        /// <typeparam name="T"> name of event </typeparam>
        [Obfuscation(Exclude = true, Feature = "renaming")]
        public static void TriggerEvent<T>(T args)
        {
            // ToArray snapshots the listeners, so a callback may subscribe or unsubscribe during
            // dispatch. The change takes effect from the next trigger. An Action<object> added by
            // the non-generic overload is not an Action<T> when T is a value type, so it gets
            // args boxed.
            if (eventList.TryGetValue(typeof(T), out var listeners))
                foreach (var listener in listeners.ToArray())
                    if (listener is Action<T> action)
                        action.Invoke(args);
                    else
                        ((Action<object>)listener).Invoke(args);
        }
        [Obfuscation(Exclude = true, Feature = "renaming")]
        public static void TriggerEvent(object args, Type type)
        {
            // DynamicInvoke calls each entry by reflection, whatever its delegate type. args must
            // fit that delegate's parameter.
            if (eventList.TryGetValue(type, out var listeners))
                foreach (var listener in listeners.ToArray())
                    listener.DynamicInvoke(new object[] { args });
        }

        public static void ClearEvents()
        {
            // This drops the listeners of every event type.
            eventList.Clear();
        }
    }
}
