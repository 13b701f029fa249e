// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with the engine's lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public int GetInstanceID() => instanceId;

        private static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);
        public override int GetHashCode() => instanceId;
        /// <summary>
        /// Gives the bare name; Unity's Object.ToString also appends the type in brackets.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// Marks the object for destruction at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj) Engine.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Engine.objects.Where(go => go && !go.isAsset && (includeInactive || go.activeInHierarchy))
                .SelectMany(go => go.components).OfType<T>()
                .Where(c => c is not Behaviour b || includeInactive || b.enabled).ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Copies the whole hierarchy; references inside it point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var root = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Engine.CloneHierarchy(root, map, parent);
            Engine.CopySerializedFields(map);
            foreach (var go in map.Values.OfType<GameObject>()) go.isAsset = false;
            copy.name = root.name + "(Clone)";
            copy.UpdateActive(true);
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        internal bool wasActive;
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            var t = new Transform();
            t.Attach(this);
            foreach (var type in components) AddComponent(type);
            UpdateActive(false);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            foreach (var child in transform.GetComponentsInChildren<Transform>(true)) child.gameObject.UpdateActive(false);
        }

        /// <summary>
        /// Sends Awake, OnEnable and OnDisable as the object enters or leaves the active hierarchy.
        /// </summary>
        internal void UpdateActive(bool recursive)
        {
            if (recursive)
                foreach (Transform child in transform) child.gameObject.UpdateActive(true);
            bool now = activeInHierarchy && !isAsset;
            if (now == wasActive) return;
            wasActive = now;
            foreach (var c in components.ToArray())
            {
                if (c is not Behaviour b) continue;
                if (now) b.Wake();
                else b.SetLive(false);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in req.types)
                    if (GetComponent(needed) == null) AddComponent(needed);
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform existing) return existing;
                return transform.BecomeRect();
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.InitSerializedLists(c);
            c.Attach(this);
            if (c is Behaviour b && wasActive) b.Wake();
            return c;
        }

        public T GetComponent<T>() => transform.GetComponent<T>();
        public Component GetComponent(Type type) => transform.GetComponent(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

        /// <summary>
        /// Finds an active object by name.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(go => go && !go.isAsset && go.activeInHierarchy && go.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform => gameObject.transform;

        internal void Attach(GameObject go)
        {
            gameObject = go;
            if (this is Transform && go.components.Count > 0) go.components[0] = this;
            else if (this is Transform) go.components.Insert(0, this);
            else go.components.Add(this);
        }

        public T GetComponent<T>() => gameObject.components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => gameObject.components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => gameObject.components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            void Walk(Transform t)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) return;
                result.AddRange(t.GetComponents<T>());
                foreach (Transform child in t) Walk(child);
            }
            Walk(transform);
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found && (found is not Object o || o)) return found;
            return default;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy && !gameObject.isAsset) SetLive(value);
            }
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isAsset;

        internal void EnsureAwake()
        {
            if (awoken) return;
            awoken = true;
            Engine.Send(this, "Awake");
        }

        /// <summary>
        /// Awake on first activation, then OnEnable if it is enabled and its object still active.
        /// </summary>
        internal void Wake()
        {
            EnsureAwake();
            if (enabled && gameObject.wasActive) SetLive(true);
        }

        internal void SetLive(bool value)
        {
            if (live == value || destroyed) return;
            live = value;
            Engine.Send(this, value ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        /// <summary>
        /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StepCoroutine(this, routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Rotation and forward are read-only here; Unity lets both be set.
        /// </summary>
        public Quaternion rotation => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
        public Vector3 forward => rotation * Vector3.forward;
        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(localRotation) * ((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (parentTransform == newParent) return;
            var world = position;
            var old = parentTransform;
            old?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only the world position is kept; Unity's SetParent with worldPositionStays also
            // keeps world rotation and scale.
            if (worldPositionStays) position = world;
            if (old) Engine.SendToObject(old, "OnTransformChildrenChanged");
            if (newParent) Engine.SendToObject(newParent, "OnTransformChildrenChanged");
            gameObject.UpdateActive(true);
        }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        internal RectTransform BecomeRect()
        {
            var rt = new RectTransform
            {
                localPosition = localPosition, localRotation = localRotation, localScale = localScale, parentTransform = parentTransform
            };
            rt.Attach(gameObject);
            parentTransform?.children.Insert(parentTransform.children.IndexOf(this), rt);
            parentTransform?.children.Remove(this);
            foreach (var child in children)
            {
                child.parentTransform = rt;
                rt.children.Add(child);
            }
            return rt;
        }
    }

    /// <summary>
    /// A rectangle laid out in its parent's rect: its size is sizeDelta plus the anchored share of
    /// the parent's size, and its local position follows from the anchors, pivot and anchoredPosition.
    /// </summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaValue = new Vector2(100, 100);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        private Vector2 ParentSize => (parentTransform as RectTransform)?.rect.size ?? Vector2.zero;
        private Vector2 ParentMin => (parentTransform as RectTransform)?.rect.position ?? Vector2.zero;
        private Vector2 AnchorPoint => ParentMin + Vec.Mul(ParentSize, anchorMinValue + Vec.Mul(anchorMaxValue - anchorMinValue, pivotValue));

        public Rect rect
        {
            get
            {
                var size = sizeDeltaValue + Vec.Mul(anchorMaxValue - anchorMinValue, ParentSize);
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorPoint;
            set
            {
                var p = AnchorPoint + value;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        public Vector2 anchorMin { get => anchorMinValue; set => Change(() => anchorMinValue = value); }
        public Vector2 anchorMax { get => anchorMaxValue; set => Change(() => anchorMaxValue = value); }
        public Vector2 sizeDelta { get => sizeDeltaValue; set => Change(() => sizeDeltaValue = value); }
        public Vector2 pivot { get => pivotValue; set => Change(() => pivotValue = value); }

        /// <summary>
        /// Keeps the anchored position and tells the components when the size changes.
        /// </summary>
        private void Change(Action set)
        {
            var anchored = anchoredPosition;
            var size = rect.size;
            set();
            anchoredPosition = anchored;
            if (rect.size != size) Engine.SendToObject(this, "OnRectTransformDimensionsChange");
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var delta = sizeDeltaValue;
            delta[(int)axis] = size - ParentSize[(int)axis] * (anchorMaxValue - anchorMinValue)[(int)axis];
            sizeDelta = delta;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }

    internal static class Vec
    {
        public static Vector2 Mul(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type requiredComponent) => types = new[] { requiredComponent };
        public RequireComponent(Type requiredComponent, Type requiredComponent2) => types = new[] { requiredComponent, requiredComponent2 };
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Both bounds are dropped; Unity's RangeAttribute keeps them in public min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
