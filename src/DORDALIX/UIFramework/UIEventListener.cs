/*
 * UI input dispatch for a GameObject. UIEvent<T> stores callbacks together with the args they were
 * registered with; when triggered, it passes each callback the event data and its args, filtering
 * pointer events by mouse button. UIEventListener is a UIBehaviour implementing the EventSystem
 * handler interfaces, and each handler forwards its event data to a UIEvent created on first read.
 * Four MonoEvents are raised from Unity's mouse-over and per-frame messages. EventCount totals
 * every event so the helper extensions can disable the component when nothing is registered, and
 * RemoveAllListeners discards them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DORDALIX.UIFramework
{
    public class UIEvent<T> where T : BaseEventData
    {
        /// <summary>
        /// Keyed by delegate, so each callback is stored once with its latest args. The dictionary
        /// is null until the first AddListener.
        /// </summary>
        private Dictionary<Action<T, object[]>, object[]> onTriggerEventDict;
        public int Count => onTriggerEventDict?.Count ?? 0;

        public void AddListener(Action<T, object[]> triggerEvent, params object[] args)
        {
            onTriggerEventDict ??= new Dictionary<Action<T, object[]>, object[]>();
            onTriggerEventDict[triggerEvent] = args;
        }

        public void RemoveListener(Action<T, object[]> triggerEvent)
        {
            // Does nothing when the delegate is not registered or nothing was ever added.
            onTriggerEventDict?.Remove(triggerEvent);
        }

        public void Trigger(T eventData)
        {
            if (onTriggerEventDict == null)
            {
                return;
            }

            // Iterates a copy, so a callback that adds or removes listeners does not break the
            // loop; a listener removed during the pass still runs this time.
            foreach (var (triggerEvent, args) in onTriggerEventDict.ToDictionary(kpv => kpv.Key, kpv => kpv.Value))
            {
                // The type test happens at run time because every event here is typed as
                // BaseEventData. Pointer-based handlers pass PointerEventData, while submit,
                // cancel, select and AxisEventData move events fall through to the unfiltered
                // call.
                if (eventData is PointerEventData pointerEventData)
                {
                    // The default InputButton is Left, so callbacks registered without a button
                    // arg fire only for left-button pointer events.
                    PointerEventData.InputButton button = default;
                    // Only a first arg of type InputButton counts. For example, args
                    // (InputButton.Right) fires on right-button events only, while empty args or
                    // args ("tag") keep Left, and "tag" is still passed to the callback.
                    if (args is {Length: > 0} && args[0] is PointerEventData.InputButton btn)
                    {
                        button = btn;
                    }

                    // Events from other buttons skip this callback, and the loop moves on to the
                    // next one.
                    if (pointerEventData.button == button)
                    {
                        triggerEvent?.Invoke(eventData, args);
                    }
                    // Prevents the unfiltered invoke below from also running for pointer events.
                    continue;
                }

                triggerEvent?.Invoke(eventData, args);
            }
        }
    }

    /// <summary>
    /// 如果没有调用RemoveListener或RemoveAllListeners，此组件不会被禁用
    /// </summary>
    public class UIEventListener : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
    IPointerUpHandler, IPointerClickHandler,
    IPointerMoveHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler,
    IEndDragHandler, IDropHandler, ISubmitHandler, ICancelHandler, IMoveHandler,
    IScrollHandler, ISelectHandler, IDeselectHandler, IUpdateSelectedHandler
    {
        /// <summary>
        /// Backing fields stay null until their property is first read.
        /// </summary>
        private UIEvent<BaseEventData> onPointerEnterEvent;
        private UIEvent<BaseEventData> onPointerExitEvent;
        private UIEvent<BaseEventData> onPointerDownEvent;
        private UIEvent<BaseEventData> onPointerUpEvent;
        private UIEvent<BaseEventData> onPointerClickEvent;
        private UIEvent<BaseEventData> onPointerMoveEvent;
        private UIEvent<BaseEventData> onInitializePotentialDragEvent;
        private UIEvent<BaseEventData> onBeginDragEvent;
        private UIEvent<BaseEventData> onDragEvent;
        private UIEvent<BaseEventData> onEndDragEvent;
        private UIEvent<BaseEventData> onDropEvent;
        private UIEvent<BaseEventData> onSubmitEvent;
        private UIEvent<BaseEventData> onCancelEvent;
        private UIEvent<BaseEventData> onMoveEvent;
        private UIEvent<BaseEventData> onScrollEvent;
        private UIEvent<BaseEventData> onSelectEvent;
        private UIEvent<BaseEventData> onDeselectEvent;
        private UIEvent<BaseEventData> onUpdateSelectedEvent;

        /// <summary>
        /// Per-frame and mouse-over events; unlike MonoEventListener, there is no destroy event
        /// here.
        /// </summary>
        private MonoEvent onMouseOverEvent;
        private MonoEvent onUpdateEvent;
        private MonoEvent onLateUpdateEvent;
        private MonoEvent onFixedUpdateEvent;

        /// <summary>
        /// Each getter creates its event on first access, so these properties never return null.
        /// </summary>
        public UIEvent<BaseEventData> OnPointerEnterEvent => onPointerEnterEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnPointerExitEvent => onPointerExitEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnPointerDownEvent => onPointerDownEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnPointerUpEvent => onPointerUpEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnPointerClickEvent => onPointerClickEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnPointerMoveEvent => onPointerMoveEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnInitializePotentialDragEvent => onInitializePotentialDragEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnBeginDragEvent => onBeginDragEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnDragEvent => onDragEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnEndDragEvent => onEndDragEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnDropEvent => onDropEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnSubmitEvent => onSubmitEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnCancelEvent => onCancelEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnMoveEvent => onMoveEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnScrollEvent => onScrollEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnSelectEvent => onSelectEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnDeselectEvent => onDeselectEvent ??= new UIEvent<BaseEventData>();
        public UIEvent<BaseEventData> OnUpdateSelectedEvent => onUpdateSelectedEvent ??= new UIEvent<BaseEventData>();

        public MonoEvent OnMouseOverEvent => onMouseOverEvent ??= new MonoEvent();
        public MonoEvent OnUpdateEvent => onUpdateEvent ??= new MonoEvent();
        public MonoEvent OnLateUpdateEvent => onLateUpdateEvent ??= new MonoEvent();
        public MonoEvent OnFixedUpdateEvent => onFixedUpdateEvent ??= new MonoEvent();

        /// <summary>
        /// Computing this sum reads every property and therefore creates all 22 events if they do
        /// not exist yet.
        /// </summary>
        public int EventCount => OnPointerEnterEvent.Count
            + OnPointerExitEvent.Count
            + OnPointerDownEvent.Count
            + OnPointerUpEvent.Count
            + OnPointerClickEvent.Count
            + OnPointerMoveEvent.Count
            + OnInitializePotentialDragEvent.Count
            + OnBeginDragEvent.Count
            + OnDragEvent.Count
            + OnEndDragEvent.Count
            + OnDropEvent.Count
            + OnSubmitEvent.Count
            + OnCancelEvent.Count
            + OnMoveEvent.Count
            + OnScrollEvent.Count
            + OnSelectEvent.Count
            + OnDeselectEvent.Count
            + OnUpdateSelectedEvent.Count
            + OnMouseOverEvent.Count
            + OnUpdateEvent.Count
            + OnLateUpdateEvent.Count
            + OnFixedUpdateEvent.Count;

        /// <summary>
        /// The EventSystem calls these interface methods on this component, and the data is
        /// forwarded unchanged to the matching event.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData) => OnPointerEnterEvent?.Trigger(eventData);
        public void OnPointerExit(PointerEventData eventData) => OnPointerExitEvent?.Trigger(eventData);
        public void OnPointerDown(PointerEventData eventData) => OnPointerDownEvent?.Trigger(eventData);
        public void OnPointerUp(PointerEventData eventData) => OnPointerUpEvent?.Trigger(eventData);
        public void OnPointerClick(PointerEventData eventData) => OnPointerClickEvent?.Trigger(eventData);
        public void OnPointerMove(PointerEventData eventData) => OnPointerMoveEvent?.Trigger(eventData);
        public void OnInitializePotentialDrag(PointerEventData eventData) => OnInitializePotentialDragEvent?.Trigger(eventData);
        public void OnBeginDrag(PointerEventData eventData) => OnBeginDragEvent?.Trigger(eventData);
        public void OnDrag(PointerEventData eventData) => OnDragEvent?.Trigger(eventData);
        public void OnEndDrag(PointerEventData eventData) => OnEndDragEvent?.Trigger(eventData);
        public void OnDrop(PointerEventData eventData) => OnDropEvent?.Trigger(eventData);
        public void OnSubmit(BaseEventData eventData) => OnSubmitEvent?.Trigger(eventData);
        public void OnCancel(BaseEventData eventData) => OnCancelEvent?.Trigger(eventData);
        public void OnMove(AxisEventData eventData) => OnMoveEvent?.Trigger(eventData);
        public void OnScroll(PointerEventData eventData) => OnScrollEvent?.Trigger(eventData);
        public void OnSelect(BaseEventData eventData) => OnSelectEvent?.Trigger(eventData);
        public void OnDeselect(BaseEventData eventData) => OnDeselectEvent?.Trigger(eventData);
        public void OnUpdateSelected(BaseEventData eventData) => OnUpdateSelectedEvent?.Trigger(eventData);
        /// <summary>
        /// Unity message sent while the mouse is over this object's collider.
        /// </summary>
        public void OnMouseOver() => OnMouseOverEvent?.Trigger();
        /// <summary>
        /// Unity skips Update, LateUpdate and FixedUpdate while the component is disabled, so
        /// disabling it through the helpers stops these events until an add enables it again.
        /// </summary>
        private void Update() => OnUpdateEvent?.Trigger();
        private void LateUpdate() => OnLateUpdateEvent?.Trigger();
        private void FixedUpdate() => OnFixedUpdateEvent?.Trigger();

        /// <summary>
        /// Drops each event object instead of emptying it, so references fetched earlier keep their
        /// callbacks but are never triggered again; the next property read creates a new empty
        /// event.
        /// </summary>
        public void RemoveAllListeners()
        {
            onPointerEnterEvent = null;
            onPointerExitEvent = null;
            onPointerDownEvent = null;
            onPointerUpEvent = null;
            onPointerClickEvent = null;
            onPointerMoveEvent = null;
            onInitializePotentialDragEvent = null;
            onBeginDragEvent = null;
            onDragEvent = null;
            onEndDragEvent = null;
            onDropEvent = null;
            onSubmitEvent = null;
            onCancelEvent = null;
            onMoveEvent = null;
            onScrollEvent = null;
            onSelectEvent = null;
            onDeselectEvent = null;
            onUpdateSelectedEvent = null;
            onMouseOverEvent = null;
            onUpdateEvent = null;
            onLateUpdateEvent = null;
            onFixedUpdateEvent = null;
        }
    }
}
