// Stand-in for Unity's event system (UnityEngine.EventSystems): UIBehaviour, pointer events from
// the mouse to UI graphics and 2D colliders, raycasters and ExecuteEvents.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnTransformChildrenChanged() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, so event data keeps no link back to its event
        /// system, unlike Unity's BaseEventData, which stores it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only two buttons exist in this stub; Unity's InputButton also has Middle.
        /// </summary>
        public enum InputButton { Left, Right }

        public Vector2 position;
        public InputButton button;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public int sortingOrder;
        public int depth;
        public float distance;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        /// <summary>
        /// Takes a bare screen position and returns the hits, unlike Unity's public Raycast, which
        /// takes PointerEventData and fills a list the caller passes in.
        /// </summary>
        internal abstract IEnumerable<RaycastResult> Raycast(Vector2 position);
    }

    /// <summary>
    /// Hits the 2D colliders under a screen point, seen through this object's camera.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class Physics2DRaycaster : BaseRaycaster
    {
        internal override IEnumerable<RaycastResult> Raycast(Vector2 position)
        {
            var cam = GetComponent<Camera>();
            return Physics2D.At(cam.ScreenToWorldPoint(position)).Select(c => new RaycastResult
            {
                gameObject = c.gameObject, module = this, distance = c.transform.position.z - cam.transform.position.z
            });
        }
    }

    public class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition => Input.mousePosition;
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        private BaseInput baseInput;
        public BaseInput input => baseInput ? baseInput : baseInput = GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>();
        internal abstract void Process();
    }

    /// <summary>
    /// Turns the mouse into pointer enter, exit, down, up and click events.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule
    {
        private GameObject hovered;
        private GameObject pressed;

        /// <summary>
        /// Handles only the left mouse button and sends only enter, exit, down, up and click;
        /// Unity's StandaloneInputModule also sends drag, drop, scroll, submit, cancel and
        /// selection events.
        /// </summary>
        internal override void Process()
        {
            var eventSystem = GetComponent<EventSystem>();
            var data = new PointerEventData(eventSystem) { position = input.mousePosition };
            var results = new List<RaycastResult>();
            eventSystem.RaycastAll(data, results);
            var over = results.Count > 0 ? results[0].gameObject : null;
            if (over != hovered)
            {
                var oldChain = Chain(hovered);
                var newChain = Chain(over);
                foreach (var go in oldChain.Except(newChain)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
                foreach (var go in newChain.Except(oldChain)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
                hovered = over;
            }
            if (Input.GetMouseButtonDown(0))
                pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (Input.GetMouseButtonUp(0))
            {
                if (pressed) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
                if (pressed && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                    ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
                pressed = null;
            }
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go ? go.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.FirstOrDefault();

        public BaseInputModule currentInputModule => GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled);

        protected override void OnEnable() => systems.Add(this);
        protected override void OnDisable() => systems.Remove(this);

        protected virtual void Update()
        {
            if (current == this) currentInputModule?.Process();
        }

        /// <summary>
        /// Every hit under the point, topmost first: UI graphics by sorting order and depth, then colliders by distance.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Every GraphicRaycaster hit ranks ahead of every other hit whatever the cameras,
            // unlike Unity, whose comparer weighs camera depth and sorting layer across
            // raycasters.
            raycastResults.AddRange(FindObjectsOfType<BaseRaycaster>(false)
                .SelectMany(r => r.Raycast(eventData.position))
                .OrderBy(r => r.module is GraphicRaycaster ? 0 : 1)
                .ThenByDescending(r => r.sortingOrder).ThenByDescending(r => r.depth).ThenBy(r => r.distance));
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);

        private static List<T> Handlers<T>(GameObject target) =>
            target ? target.GetComponent<Transform>().GetComponents<T>().Where(h => h is not Behaviour b || b.isActiveAndEnabled).ToList() : new List<T>();

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            // An exception from a handler leaves this loop and skips the handlers after it,
            // whereas Unity catches and logs each one and goes on to the next.
            foreach (var handler in handlers) functor(handler, eventData);
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root ? root.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            var handler = GetEventHandler<T>(root);
            if (handler) Execute(handler, eventData, callbackFunction);
            return handler;
        }
    }
}
