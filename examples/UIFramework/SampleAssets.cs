using System;
using System.Reflection;
using DORDALIX.UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples.UIFramework
{
    /// <summary>
    /// A panel as a caller of the library writes one: a SubUI and a button.
    /// </summary>
    public class SamplePanel : UIPanel
    {
        public Image Button;
    }

    public class SampleSubUI : SubUI
    {
        /// <summary>
        /// Looks a sibling SubUI up through the parent panel.
        /// </summary>
        public T FindSibling<T>() where T : SubUI => GetSubUI(out T sibling) ? sibling : null;
    }

    /// <summary>
    /// The prefabs that the host registers as Resources assets, built in code as the editor would
    /// save them: each is built inactive, so that nothing in it wakes until it is instantiated.
    /// </summary>
    public static class SampleAssets
    {
        public const int UILayer = 5;

        public static GameObject Child(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name) { layer = UILayer };
            go.transform.SetParent(parent, false);
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>
        /// Sets a serialized field, as the editor's inspector does.
        /// </summary>
        public static void SetSerialized(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)?.SetValue(target, value);
        }

        public static void Stretch(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            rect.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// "UIRoot": the canvas, the global mask canvas and a UI camera.
        /// </summary>
        public static void RegisterUIRoot()
        {
            var root = new GameObject("UIRoot");
            root.SetActive(false);
            var uiRoot = root.AddComponent<UIRoot>();
            var canvas = Child("Canvas", root.transform, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            uiRoot.Canvas = canvas.GetComponent<Canvas>();
            uiRoot.CanvasScaler = canvas.GetComponent<CanvasScaler>();
            uiRoot.CanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            uiRoot.CanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
            uiRoot.CanvasScaler.referenceResolution = new Vector2(1920, 1080);
            uiRoot.GraphicRaycaster = canvas.GetComponent<GraphicRaycaster>();
            var mask = Child("GlobalMask", root.transform, typeof(RectTransform), typeof(Canvas), typeof(Image));
            mask.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            mask.GetComponent<Image>().raycastTarget = false;
            mask.SetActive(false);
            uiRoot.GloBalMaskCanvas = mask.GetComponent<Canvas>();
            uiRoot.UICamera = Child("UICamera", root.transform, typeof(Camera)).GetComponent<Camera>();
            uiRoot.OriginalCameraViewSize = 5;
            EngineHost.RegisterAsset("UIRoot", root);
        }

        /// <summary>
        /// "UIPanel/Examples.UIFramework.SamplePanel": a full-screen panel with a SubUI and a 200 x 80 button in its middle.
        /// </summary>
        public static void RegisterSamplePanel(bool needGlobalMask)
        {
            var go = new GameObject(typeof(SamplePanel).FullName) { layer = UILayer };
            go.SetActive(false);
            var panel = go.AddComponent<SamplePanel>();
            SetSerialized(panel, "needGlobalMask", needGlobalMask);
            Stretch(panel.RectTransform);
            Child("SubUI", go.transform, typeof(SampleSubUI));
            panel.Button = Child("Button", go.transform, typeof(RectTransform), typeof(Image), typeof(ColorProfile)).GetComponent<Image>();
            panel.Button.rectTransform.sizeDelta = new Vector2(200, 80);
            var profile = panel.Button.GetComponent<ColorProfile>();
            profile.TargetGraphic = panel.Button;
            profile.Normal = Color.white;
            profile.Hover = new Color(0.8f, 0.8f, 0.8f);
            profile.Pressed = new Color(0.5f, 0.5f, 0.5f);
            profile.NoInterable = new Color(1, 1, 1, 0.3f);
            EngineHost.RegisterAsset("UIPanel/" + typeof(SamplePanel).FullName, go);
        }
    }
}
