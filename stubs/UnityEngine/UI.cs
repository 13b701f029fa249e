// Stand-in for Unity's UI package (UnityEngine.UI): Graphic and Image with their mesh, Slider,
// CanvasScaler, GraphicRaycaster, layout groups and the canvas update registry.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ICanvasElement
    {
        Transform transform { get; }
        void Rebuild();
    }

    /// <summary>
    /// Layouts marked for rebuild wait in m_LayoutRebuildQueue until the end of the frame.
    /// </summary>
    public class CanvasUpdateRegistry
    {
        public static CanvasUpdateRegistry instance { get; } = new CanvasUpdateRegistry();
        private readonly List<ICanvasElement> m_LayoutRebuildQueue = new List<ICanvasElement>();
        private readonly List<Graphic> graphicRebuildQueue = new List<Graphic>();

        private CanvasUpdateRegistry() => Engine.OnEndOfFrame(PerformUpdate);

        internal static void Queue(ICanvasElement element)
        {
            if (!instance.m_LayoutRebuildQueue.Any(e => e.transform == element.transform)) instance.m_LayoutRebuildQueue.Add(element);
        }

        internal static void Queue(Graphic graphic)
        {
            if (!instance.graphicRebuildQueue.Contains(graphic)) instance.graphicRebuildQueue.Add(graphic);
        }

        private void PerformUpdate()
        {
            var layouts = m_LayoutRebuildQueue.ToList();
            m_LayoutRebuildQueue.Clear();
            foreach (var element in layouts)
            {
                if (element.transform) element.Rebuild();
            }
            var graphics = graphicRebuildQueue.ToList();
            graphicRebuildQueue.Clear();
            foreach (var graphic in graphics)
            {
                if (graphic) graphic.Rebuild();
            }
        }
    }

    public class LayoutRebuilder : ICanvasElement
    {
        public Transform transform { get; private set; }

        /// <summary>
        /// Only this rect is queued, and its Rebuild lays out only the groups on it; Unity walks up
        /// to the outermost layout root and lays out that whole subtree.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) => CanvasUpdateRegistry.Queue(new LayoutRebuilder { transform = rect });

        public void Rebuild()
        {
            foreach (var group in transform.GetComponents<LayoutGroup>().Where(g => g.isActiveAndEnabled))
            {
                group.CalculateLayoutInputHorizontal();
                group.CalculateLayoutInputVertical();
                group.SetLayoutHorizontal();
                group.SetLayoutVertical();
            }
        }
    }

    public class Mesh
    {
        public List<Vector3> vertices = new List<Vector3>();
        public List<Color> colors = new List<Color>();
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> verts = new List<UIVertex>();

        public int currentVertCount => verts.Count;
        public void Clear() => verts.Clear();
        public void AddVert(UIVertex v) => verts.Add(v);

        /// <summary>
        /// Nothing is drawn, so the triangles are not kept.
        /// </summary>
        public void AddTriangle(int a, int b, int c) { }

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];

        /// <summary>
        /// Only positions and colours are copied; Unity's FillMesh also writes UVs, normals,
        /// tangents and triangle indices.
        /// </summary>
        internal void FillMesh(Mesh mesh)
        {
            mesh.vertices = verts.Select(v => v.position).ToList();
            mesh.colors = verts.Select(v => v.color).ToList();
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    /// <summary>
    /// Draws its rect as one quad; mesh modifiers on the object change it when it is rebuilt.
    /// </summary>
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color graphicColor = Color.white;
        public bool raycastTarget = true;
        public Material material = new Material();

        /// <summary>
        /// The mesh built at the last rebuild.
        /// </summary>
        public Mesh mesh { get; } = new Mesh();

        public virtual Color color
        {
            get => graphicColor;
            set
            {
                if (graphicColor == value) return;
                graphicColor = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();

        public virtual void SetVerticesDirty() => CanvasUpdateRegistry.Queue(this);

        protected override void OnEnable()
        {
            base.OnEnable();
            SetVerticesDirty();
        }

        internal void Rebuild()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (var modifier in GetComponents<IMeshModifier>())
                if (modifier is not Behaviour b || b.isActiveAndEnabled) modifier.ModifyMesh(vh);
            vh.FillMesh(mesh);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform ? rectTransform.rect : new Rect(0, 0, 0, 0);
            vh.Clear();
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMin), color = color, uv0 = new Vector2(0, 0) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMax), color = color, uv0 = new Vector2(0, 1) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMax), color = color, uv0 = new Vector2(1, 1) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMin), color = color, uv0 = new Vector2(1, 0) });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) => true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper verts);
    }

    public class Selectable : UIBehaviour { }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft }

        public RectTransform fillRect;
        [SerializeField] private float minimum;
        [SerializeField] private float maximum = 1;
        [SerializeField] private float current;

        public float minValue
        {
            get => minimum;
            set
            {
                minimum = value;
                current = Mathf.Clamp(current, minimum, maximum);
            }
        }

        public float maxValue
        {
            get => maximum;
            set
            {
                maximum = value;
                current = Mathf.Clamp(current, minimum, maximum);
            }
        }

        /// <summary>
        /// The setter only clamps; unlike Unity's Slider, there is no wholeNumbers rounding, no
        /// fill or handle update and no onValueChanged event.
        /// </summary>
        public virtual float value
        {
            get => current;
            set => current = Mathf.Clamp(value, minimum, maximum);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand }

        public ScaleMode uiScaleMode;
        /// <summary>
        /// ScaleFactor never reads this, so MatchWidthOrHeight gets the Expand scale; Unity instead
        /// blends the width and height ratios by matchWidthOrHeight.
        /// </summary>
        public ScreenMatchMode screenMatchMode;
        public Vector2 referenceResolution = new Vector2(800, 600);

        /// <summary>
        /// Expand keeps the whole reference resolution on screen; the other modes are plain here.
        /// </summary>
        internal float ScaleFactor => uiScaleMode != ScaleMode.ScaleWithScreenSize ? 1
            : Mathf.Min(Screen.width / referenceResolution.x, Screen.height / referenceResolution.y);

        protected override void OnEnable() => GetComponent<Canvas>()?.Fit();
        protected virtual void Update() => GetComponent<Canvas>()?.Fit();
    }

    /// <summary>
    /// Finds the raycast-target graphics of its canvas under a screen point.
    /// </summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None }

        /// <summary>
        /// Raycast here reads neither this field nor blockingObjects nor blockingMask; in Unity
        /// they drop back-facing graphics and hits behind blocking objects.
        /// </summary>
        public bool ignoreReversedGraphics = true;
        public BlockingObjects blockingObjects;
        public int blockingMask = -1;

        internal override IEnumerable<RaycastResult> Raycast(Vector2 position)
        {
            var canvas = GetComponent<Canvas>();
            var graphics = canvas.GetComponentsInChildren<Graphic>();
            for (int depth = 0; depth < graphics.Length; depth++)
            {
                var g = graphics[depth];
                if (!g.isActiveAndEnabled || !g.raycastTarget || !g.rectTransform || g.GetComponentInParent<GraphicRaycaster>() != this) continue;
                if (g.GetComponentsInParents<CanvasGroup>().Any(group => group.enabled && !group.blocksRaycasts)) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, position, canvas.EventCamera)) continue;
                if (!g.IsRaycastLocationValid(position, canvas.EventCamera)) continue;
                // depth is the graphic's index in the child search, not the draw depth that Unity
                // uses.
                yield return new RaycastResult { gameObject = g.gameObject, sortingOrder = g.canvas.EffectiveOrder, depth = depth, module = this };
            }
        }
    }

    internal static class ParentSearch
    {
        public static IEnumerable<T> GetComponentsInParents<T>(this Component c)
        {
            for (var t = c.transform; t != null; t = t.parent)
                foreach (var found in t.GetComponents<T>()) yield return found;
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        private readonly List<RectTransform> rectChildList = new List<RectTransform>();
        protected List<RectTransform> rectChildren => rectChildList;
        protected RectTransform rectTransform => transform as RectTransform;

        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildList.Clear();
            // Every active RectTransform child is included; Unity also leaves out children whose
            // layout element sets ignoreLayout.
            foreach (Transform child in transform)
                if (child is RectTransform rt && child.gameObject.activeInHierarchy) rectChildList.Add(rt);
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected override void OnEnable()
        {
            base.OnEnable();
            if (rectTransform) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        /// <summary>
        /// Places the child from the top-left corner along one axis (0 horizontal, 1 vertical).
        /// </summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            var delta = rect.sizeDelta;
            delta[axis] = size;
            rect.sizeDelta = delta;
            var anchored = rect.anchoredPosition;
            anchored[axis] = axis == 0 ? pos + size * rect.pivot.x : -pos - size * (1 - rect.pivot.y);
            rect.anchoredPosition = anchored;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) => SetChildAlongAxis(rect, axis, pos, rect.rect.size[axis]);
    }

    /// <summary>
    /// Stacks its children from the top, each keeping its height.
    /// </summary>
    public class VerticalLayoutGroup : LayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }

        public override void SetLayoutHorizontal()
        {
            foreach (var child in rectChildren) SetChildAlongAxis(child, 0, padding.left);
        }

        /// <summary>
        /// Unity's group applies spacing, alignment and child size control, but none of these
        /// happen here; each child is placed at padding.top plus the heights of the children above
        /// it.
        /// </summary>
        public override void SetLayoutVertical()
        {
            float y = padding.top;
            foreach (var child in rectChildren)
            {
                SetChildAlongAxis(child, 1, y);
                y += child.rect.height;
            }
        }
    }
}
