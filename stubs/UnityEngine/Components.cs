// Stand-in for Unity's built-in components (UnityEngine): Camera, 2D physics, SpriteRenderer,
// textures and sprites, Animator, AudioSource, Canvas, CanvasGroup and RectTransformUtility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking along its forward axis; the screen maps onto its view.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        private float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;

        private float Aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Ignores orthographic and the camera's rotation and always maps as an unrotated
        /// orthographic camera, unlike Unity, which applies perspective and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var pos = transform.position;
            return new Vector3(pos.x + (p.x / Screen.width * 2 - 1) * orthographicSize * Aspect,
                pos.y + (p.y / Screen.height * 2 - 1) * orthographicSize, pos.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var pos = transform.position;
            return new Vector3(((p.x - pos.x) / (orthographicSize * Aspect) + 1) / 2 * Screen.width,
                ((p.y - pos.y) / orthographicSize + 1) / 2 * Screen.height, p.z - pos.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
    }

    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    /// <summary>
    /// An axis-aligned box around its transform, scaled with it.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Ignores the transform's rotation and has no offset, unlike Unity, where a box collider
        /// turns with its object and can be offset.
        /// </summary>
        public override bool OverlapPoint(Vector2 point)
        {
            var scale = transform.lossyScale;
            var center = transform.position;
            return Mathf.Abs(point.x - center.x) <= Mathf.Abs(size.x * scale.x) / 2
                && Mathf.Abs(point.y - center.y) <= Mathf.Abs(size.y * scale.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Active colliders holding the point, nearest the camera (lowest z) first.
        /// </summary>
        internal static IEnumerable<Collider2D> At(Vector2 point) =>
            Object.FindObjectsOfType<Collider2D>(false).Where(c => c.OverlapPoint(point))
                .Reverse().OrderBy(c => c.transform.position.z);

        /// <summary>
        /// The direction is ignored: this gives only a collider that contains the origin, the one
        /// nearest the camera. Unity gives the first collider hit along the ray.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D { collider = At(origin).FirstOrDefault() };
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public int sortingOrder;
    }

    public enum TextureFormat { RGBA32 }

    /// <summary>
    /// Sizes only: pixels are not kept.
    /// </summary>
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Both bodies are empty, so no pixels are copied or uploaded, unlike Unity.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>
        /// Texture and pivot are ignored; only the rect is kept.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInt(string name, int value) => ints[name] = value;
        public int GetInt(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = Array.Empty<AnimationEvent>();
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = Array.Empty<AnimationClip>();
    }

    /// <summary>
    /// Plays the controller's first clip when enabled and the clip named after a parameter when
    /// that parameter is set; at each event's time the event's method is called on the object.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();
        private const float Margin = 1e-5f;
        private AnimationClip playing;
        private float clipTime;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char ch in name) hash = (hash ^ ch) * 16777619;
                return hash;
            }
        }

        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value)
        {
            parameters[id] = value;
            if (value) Play(id);
        }
        /// <summary>
        /// The trigger stays set like a bool, unlike Unity, which resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(int id) => SetBool(id, true);

        private void OnEnable()
        {
            var first = runtimeAnimatorController?.animationClips.FirstOrDefault();
            if (first) Play(StringToHash(first.name));
        }

        private void Play(int id)
        {
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => StringToHash(c.name) == id);
            if (!clip) return;
            playing = clip;
            clipTime = 0;
        }

        internal void Advance(float deltaTime)
        {
            if (!playing) return;
            var clip = playing;
            // A time is reached once the clip's time is within Margin of it, so the summed frame
            // lengths reach the clip's end; a pass starts at 0, so its first frame holds time 0.
            float after = clipTime > 0 ? clipTime + Margin : float.NegativeInfinity;
            clipTime += deltaTime;
            foreach (var e in clip.events)
                if (e.time > after && e.time <= clipTime + Margin && playing == clip && isActiveAndEnabled)
                    Engine.SendToObject(this, e.functionName);
            if (playing == clip && clipTime + Margin >= clip.length) playing = null;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public enum AdditionalCanvasShaderChannels { }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public bool overrideSorting;
        public int sortingOrder;
        public AdditionalCanvasShaderChannels additionalShaderChannels;
        public bool vertexColorAlwaysGammaSpace;

        /// <summary>
        /// The sorting order in force: its own when it overrides or is a root canvas, else its parent canvas's.
        /// </summary>
        internal int EffectiveOrder
        {
            get
            {
                var parentCanvas = transform.parent ? transform.parent.GetComponentInParent<Canvas>() : null;
                return overrideSorting || !parentCanvas ? sortingOrder : parentCanvas.EffectiveOrder;
            }
        }

        internal Camera EventCamera => renderMode == RenderMode.ScreenSpaceOverlay ? null : worldCamera;

        private void OnEnable() => Fit();

        /// <summary>
        /// A root overlay canvas covers the screen, scaled by its CanvasScaler.
        /// </summary>
        internal void Fit()
        {
            if (renderMode != RenderMode.ScreenSpaceOverlay || transform.parent && transform.parent.GetComponentInParent<Canvas>()
                || transform is not RectTransform rt) return;
            float scale = GetComponent<UI.CanvasScaler>()?.ScaleFactor ?? 1;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
            rt.localScale = new Vector3(scale, scale, 1);
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// With no camera, world units are screen pixels (an overlay canvas).
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam ? cam.WorldToScreenPoint(worldPoint) : worldPoint;

        /// <summary>
        /// Always returns true and drops straight to the rect's depth, unlike Unity, which crosses
        /// the ray with the rect's plane and returns false when it misses.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z)) : new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        internal static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world);
            return rect.rect.Contains(rect.InverseTransformPoint(world));
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
    }
}
