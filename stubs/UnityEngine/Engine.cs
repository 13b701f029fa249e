// Stand-in for the Unity player loop (UnityEngine): frames, Time, Input, Screen, Resources,
// coroutines, Invoke, Instantiate's copying and end-of-frame destruction. EngineHost holds the
// host hooks with which a program or a test plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Host hooks: what the engine itself would do for a running game.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>
        /// Raised once a frame, after Update, with the frame's length (tweening engines tick here).
        /// </summary>
        public static event Action<float> Tick;

        /// <summary>
        /// Runs one frame of the given length in seconds.
        /// </summary>
        public static void RunFrame(float deltaTime) => Engine.RunFrame(deltaTime, Tick);

        /// <summary>
        /// Moves the mouse; a change of <paramref name="pressed"/> is a press or a release in the next frame.
        /// </summary>
        public static void SetMouse(Vector2 screenPosition, bool pressed)
        {
            Input.position = screenPosition;
            Input.pendingPressed = pressed;
        }

        /// <summary>
        /// Registers the code that builds a scene, loaded by name through SceneManager.
        /// </summary>
        public static void RegisterScene(string name, Action build) => SceneManager.builders[name] = build;

        /// <summary>
        /// Registers an asset for Resources.Load. A GameObject becomes a prefab, outside the scene,
        /// with an active root; build it inactive so that nothing in it wakes.
        /// </summary>
        public static void RegisterAsset(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                foreach (var t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.isAsset = true;
                    t.gameObject.UpdateActive(false);
                }
                go.selfActive = true;
            }
            Resources.assets[path] = asset;
        }

        /// <summary>
        /// Destroys every object at once and forgets pending calls, as a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            Engine.DestroyNow(Engine.objects.Where(go => go && go.transform.parent == null && !go.isAsset).ToList());
            Engine.invokes.Clear();
            Engine.nextFrame.Clear();
            Engine.endOfFrame.Clear();
            SceneManager.pending = null;
            Input.pendingPressed = Input.pressed = Input.down = Input.up = false;
        }
    }

    internal static class Time
    {
        internal static float time;
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at true, while in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Input
    {
        internal static Vector2 position;
        internal static bool pendingPressed, pressed, down, up;

        public static Vector3 mousePosition => position;
        /// <summary>
        /// Only button 0 is ever reported, unlike Unity, which also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// The fullscreen argument is ignored and the size changes at once, unlike Unity, which
        /// applies a new resolution only after the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var asset) ? asset as T : null;
    }

    public static class LayerMask
    {
        private static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only these built-in names are known, so any other name gives -1, unlike Unity, which
        /// also finds the layers named in the project's settings.
        /// </summary>
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtIn, layerName);
    }

    public sealed class WaitForEndOfFrame { }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<Object> pendingDestroy = new HashSet<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> nextFrame = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> endOfFrame = new List<(MonoBehaviour, IEnumerator)>();
        internal static event Action EndOfFrame;
        private const float FixedStep = 0.02f;
        private static float fixedTime;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void OnEndOfFrame(Action action) => EndOfFrame += action;

        private static IEnumerable<Behaviour> Live() =>
            objects.ToList().Where(go => go && go.activeInHierarchy && !go.isAsset)
                .SelectMany(go => go.components.ToList()).OfType<Behaviour>();

        internal static void RunFrame(float deltaTime, Action<float> tick)
        {
            Time.time += deltaTime;
            Input.down = Input.pendingPressed && !Input.pressed;
            Input.up = !Input.pendingPressed && Input.pressed;
            Input.pressed = Input.pendingPressed;

            SceneManager.LoadPending();
            var live = Live().ToList();
            foreach (var b in live.Where(b => !b.started))
                if (b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            for (fixedTime += deltaTime; fixedTime >= FixedStep; fixedTime -= FixedStep)
                foreach (var b in live)
                    if (b.isActiveAndEnabled) Send(b, "FixedUpdate");
            var camera = Object.FindObjectOfType<Camera>();
            if (camera)
                foreach (var collider in Physics2D.At(camera.ScreenToWorldPoint(Input.mousePosition)).ToList())
                    foreach (var b in collider.GetComponents<Behaviour>())
                        if (b.isActiveAndEnabled) Send(b, "OnMouseOver");
            foreach (var b in live)
                if (b.isActiveAndEnabled) Send(b, "Update");
            foreach (var due in invokes.Where(i => i.time <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(due);
                if (due.owner) Send(due.owner, due.method);
            }
            Resume(nextFrame);
            tick?.Invoke(deltaTime);
            foreach (var animator in Live().OfType<Animator>().ToList())
                if (animator.isActiveAndEnabled) animator.Advance(deltaTime);
            foreach (var b in Live().ToList())
                if (b.isActiveAndEnabled) Send(b, "LateUpdate");
            EndOfFrame?.Invoke();
            Resume(endOfFrame);
            DestroyNow(pendingDestroy.ToList());
            pendingDestroy.Clear();
        }

        private static void Resume(List<(MonoBehaviour owner, IEnumerator routine)> list)
        {
            var items = list.ToList();
            list.Clear();
            foreach (var (owner, routine) in items)
                if (owner && owner.gameObject.activeInHierarchy) StepCoroutine(owner, routine);
        }

        internal static void StepCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Every yielded value other than WaitForEndOfFrame resumes in the next frame,
            // including WaitForSeconds and nested enumerators, unlike Unity, which waits for
            // those.
            if (!routine.MoveNext()) return;
            (routine.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add((owner, routine));
        }

        internal static void DestroyNow(List<Object> targets)
        {
            foreach (var target in targets)
            {
                if (!target) continue;
                if (target is GameObject go)
                {
                    var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                    foreach (var each in all)
                        foreach (var b in each.components.OfType<Behaviour>()) b.SetLive(false);
                    foreach (var each in all)
                    {
                        foreach (var c in each.components.ToList()) DestroyComponent(c);
                        each.destroyed = true;
                        objects.Remove(each);
                    }
                    var parent = go.transform.parentTransform;
                    parent?.children.Remove(go.transform);
                    if (parent) SendToObject(parent, "OnTransformChildrenChanged");
                }
                else if (target is Component c && !(c is Transform))
                {
                    (c as Behaviour)?.SetLive(false);
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
                else target.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            c.destroyed = true;
        }

        internal static void DestroyNow(IEnumerable<GameObject> roots) => DestroyNow(roots.Cast<Object>().ToList());

        /// <summary>
        /// Calls a message method declared anywhere in the component's class chain.
        /// </summary>
        internal static void Send(Component target, string method)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, method), out var info))
            {
                for (var t = type; t != null && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, method)] = info;
            }
            if (info == null) return;
            try
            {
                info.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // The exception escapes the whole frame, unlike Unity, which logs an exception
                // thrown in a message method and goes on with the frame.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Sends a message to every awake behaviour on the component's object.
        /// </summary>
        internal static void SendToObject(Component on, string method)
        {
            foreach (var b in on.gameObject.components.OfType<Behaviour>().ToList())
                if (b.awoken && !b.destroyed) Send(b, method);
        }

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(source.name) { isAsset = true, wasActive = false, layer = source.layer };
            copy.selfActive = source.selfActive;
            map[source] = copy;
            if (source.transform is RectTransform srcRect)
            {
                var rt = copy.AddComponent<RectTransform>();
                rt.anchorMin = srcRect.anchorMin;
                rt.anchorMax = srcRect.anchorMax;
                rt.pivot = srcRect.pivot;
                rt.sizeDelta = srcRect.sizeDelta;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform) CloneHierarchy(child.gameObject, map, copy.transform);
            return copy;
        }

        internal static void CopySerializedFields(Dictionary<Object, Object> map)
        {
            foreach (var (source, copy) in map.Select(kv => (kv.Key, kv.Value)).ToList())
                if (source is Component && !(source is Transform)) CopyFields(source, copy, map);
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        /// <summary>
        /// Serialized lists and arrays start empty, never null, as the engine's serializer leaves them.
        /// </summary>
        internal static void InitSerializedLists(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        private static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in SerializedFields(source.GetType()))
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(source), map));
            (copy as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            var type = value.GetType();
            // A reference that is neither serializable nor a Unity object is shared between the
            // source and the copy, unlike Unity's Instantiate, which leaves such a field at its
            // initial value.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
