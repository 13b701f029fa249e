/*
 * Mirrors the MonoEvent helpers for UI input. These extension methods find or add a
 * UIEventListener on a GameObject, enable it, and register or remove callbacks that receive the
 * event data plus stored args. The event is chosen by formatting the enum value into a property
 * name that is read through reflection. Removal disables the listener only when the total over all
 * its events is zero.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// 脚本单点：使用时输入枚举，然后会首先自动添加UIEventListener组件并激活，如果没有对该组件完成完整的移除监听，会保留这个组件
    /// </summary>
    public static class UIEventHelperAPIExtension
    {
        /// <summary>
        /// For example PointerClick gives "OnPointerClickEvent". A missing property logs an error
        /// and returns false. A property that exists but holds another type, such as the
        /// MonoEvent-typed OnUpdateEvent, returns false silently, so those listener events cannot
        /// be reached through these helpers.
        /// </summary>
        private static bool GetUIEvent(UIEventType eventType, UIEventListener listener, out UIEvent<BaseEventData> uiEvent)
        {
            string eventName = $"On{eventType}Event";
            PropertyInfo property = listener.GetType().GetProperty(eventName, BindingFlags.Instance | BindingFlags.Public);
            if (property == null)
            {
                Debug.LogError("UIEventListener does not have event property: " + eventName);
                uiEvent = null;
                return false;
            }
            // The getter creates the UIEvent on first read, so success does not require an earlier
            // add.
            if (property.GetValue(listener) is UIEvent<BaseEventData> uiEventInstance)
            {
                uiEvent = uiEventInstance;
                return true;
            }

            uiEvent = null;
            return false;
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="eventType"></param>
        /// <param name="triggerEvent"></param>
        /// <param name="args"></param>
        public static void AddUIEventListener(this GameObject gameObject, UIEventType eventType,
            Action<BaseEventData, object[]> triggerEvent, params object[] args)
        {
            UIEventListener listener = gameObject.GetComponent<UIEventListener>();
            if (listener == null)
            {
                listener = gameObject.AddComponent<UIEventListener>();
            }

            // Re-enabled on each add because a previous removal may have disabled it.
            listener.enabled = true;
            if (GetUIEvent(eventType, listener, out UIEvent<BaseEventData> uiEvent))
            {
                // For pointer events the first arg doubles as a button filter. Passing
                // PointerEventData.InputButton.Right makes the callback fire only for right-button
                // events, and omitting it leaves the default, Left.
                uiEvent.AddListener(triggerEvent, args);
            }
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="eventType"></param>
        /// <param name="triggerEvent"></param>
        /// <param name="args"></param>
        public static void AddUIEventListener(this Component component, UIEventType eventType,
            Action<BaseEventData, object[]> triggerEvent, params object[] args)
        {
            component.gameObject.AddUIEventListener(eventType, triggerEvent, args);
        }

        /// <summary>
        /// 移除事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="eventType"></param>
        /// <param name="triggerEvent"></param>
        public static void RemoveUIEventListener(this GameObject gameObject, UIEventType eventType,
            Action<BaseEventData, object[]> triggerEvent)
        {
            UIEventListener listener = gameObject.GetComponent<UIEventListener>();
            if (listener == null)
            {
                return;
            }

            if (GetUIEvent(eventType, listener, out UIEvent<BaseEventData> uiEvent))
            {
                uiEvent.RemoveListener(triggerEvent);
                // EventCount covers all 22 events, including the four MonoEvent ones, so a pending
                // Update callback keeps the component enabled.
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
        public static void RemoveUIEventListener(this Component component, UIEventType eventType,
            Action<BaseEventData, object[]> triggerEvent)
        {
            component.gameObject.RemoveUIEventListener(eventType, triggerEvent);
        }

        /// <summary>
        /// 移除所有事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        public static void RemoveAllUIEventListeners(this GameObject gameObject)
        {
            UIEventListener listener = gameObject.GetComponent<UIEventListener>();
            if (listener == null)
            {
                return;
            }

            // Leaves the component attached; a later add enables it again.
            listener.RemoveAllListeners();
            listener.enabled = false;
        }

        /// <summary>
        /// 移除所有事件监听
        /// </summary>
        /// <param name="gameObject"></param>
        public static void RemoveAllUIEventListeners(this Component component)
        {
            component.gameObject.RemoveAllUIEventListeners();
        }
    }
}
