/*
 * Exercises the sample UI widgets inside a simulated engine host. Each test builds its objects
 * under the canvas of one shared UIManager and sets serialized fields while the object is still
 * inactive. It then activates the object and either reads state at once or advances frames so
 * layout, mesh and text rebuilds run. The constructor resets the host and fixes a 1920×1080
 * screen, so screen-space numbers in the asserts assume that size unless a test changes it.
 */
using System.Collections.Generic;
using System.Linq;
using DORDALIX.UIFramework;
using Examples.UIFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The widgets, each a component on an object, run through frames.
    /// </summary>
    public class WidgetTests
    {
        /// <summary>
        /// Shared manager whose canvas parents every widget and whose hit test the U11 test
        /// queries.
        /// </summary>
        private readonly UIManager manager;

        /// <summary>
        /// Runs before each test. The host is reset first so objects from an earlier test don't
        /// linger, and one frame runs after the manager is created, before any test adds widgets.
        /// </summary>
        public WidgetTests()
        {
            EngineHost.Reset();
            Screen.SetResolution(1920, 1080, true);
            SampleAssets.RegisterUIRoot();
            manager = new GameObject("UIManager").AddComponent<UIManager>();
            Frame();
        }

        /// <summary>
        /// Advances the host by one 60 Hz frame; tests call it when a result depends on per-frame
        /// work such as layout, mesh or text rebuilds.
        /// </summary>
        private static void Frame() => EngineHost.RunFrame(1 / 60f);

        /// <summary>
        /// An inactive UI object under the canvas; activate it once its fields are set.
        /// </summary>
        private GameObject Widget(string name, params System.Type[] components)
        {
            var go = SampleAssets.Child(name, manager.Canvas.transform, typeof(RectTransform));
            // Deactivating before adding components means their activation callbacks wait until
            // the caller calls SetActive(true).
            go.SetActive(false);
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>
        /// Creates a sized RectTransform child, used for fill areas and layout children; the
        /// 100×100 size sets the cell steps in the layout tests.
        /// </summary>
        private static RectTransform Rect(string name, Transform parent, float width, float height)
        {
            var rect = SampleAssets.Child(name, parent, typeof(RectTransform)).GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        /// <summary>
        /// Builds an active slider whose fill area is 500 wide with spacing 10; both U9 tests start
        /// from this state with five items.
        /// </summary>
        private BarcodeSlider Barcode()
        {
            // The prefab is kept inactive and is both registered as a host asset and assigned to
            // the slider's serialized field.
            var prefab = new GameObject("BarcodeItem", typeof(RectTransform));
            prefab.SetActive(false);
            var item = prefab.AddComponent<BarcodeItem>();
            item.Graphic = prefab.AddComponent<Image>();
            EngineHost.RegisterAsset("BarcodeItem", prefab);
            var go = Widget("Barcode");
            // The items divide this 500 width between them: 5×92 + 4×10 = 500 by default, and
            // 10×45.5 + 9×5 = 500 at capacity 10.
            var fillArea = Rect("FillArea", go.transform, 500, 20);
            var slider = go.AddComponent<BarcodeSlider>();
            slider.fillRect = Rect("Fill", fillArea, 0, 0);
            SampleAssets.SetSerialized(slider, "barcodeItemPrefab", prefab);
            SampleAssets.SetSerialized(slider, "normalizedMaxSpacing", 10f);
            slider.FillColor = Color.red;
            // Init is called while the object is still inactive, after the fill colour is set.
            slider.Init(10, 5, 5, 5);
            go.SetActive(true);
            return slider;
        }

        /// <summary>
        /// Value 3 shows the first three of five items, each 92 wide with 10 spacing, so item 1
        /// starts at 92 + 10 = 102. Setting the value to 5 shows all five without creating more
        /// items.
        /// </summary>
        [Fact]
        public void U9_BarcodeSliderShowsItemsUpToValueOverStep()
        {
            var slider = Barcode();
            slider.value = 3;
            var items = slider.fillRect.GetComponentsInChildren<BarcodeItem>();
            Assert.Equal(5, items.Length);
            Assert.Equal(3, slider.ShownItems.Count);
            Assert.Equal(new[] { true, true, true, false, false }, items.Select(i => i.Graphic.enabled));
            Assert.Equal(92, items[1].RectTransform.rect.width);
            Assert.Equal(102, items[1].RectTransform.anchoredPosition.x);
            Assert.Equal(Color.red, items[0].Graphic.color);
            Assert.Equal(5 * 92 + 4 * 10, slider.TotalItemVisualWidth);
            slider.value = 5;
            Assert.Equal(5, slider.fillRect.GetComponentsInChildren<BarcodeItem>(true).Length);
            Assert.Equal(5, slider.ShownItems.Count);
        }

        /// <summary>
        /// Raising VisualCapacity to 10 makes ten items share the same 500. Spacing drops from 10
        /// to 5, so width is (500 − 9×5) / 10 = 45.5 and item 1 starts at 45.5 + 5 = 50.5. Value 1
        /// shows one item.
        /// </summary>
        [Fact]
        public void U9_BarcodeSliderPastCapacityShrinksSpacingAndWidth()
        {
            var slider = Barcode();
            slider.VisualCapacity = 10;
            slider.value = 1;
            var items = slider.fillRect.GetComponentsInChildren<BarcodeItem>();
            Assert.Equal(10, items.Length);
            Assert.Equal(45.5f, items[0].RectTransform.rect.width);
            Assert.Equal(50.5f, items[1].RectTransform.anchoredPosition.x);
            Assert.Single(slider.ShownItems);
        }

        /// <summary>
        /// Builds a 100×10 Image with the colour effect. The direction is set before activation and
        /// the colour after it, and Percent keeps its default.
        /// </summary>
        private (Image image, PercentChangeUIMeshColor effect) MeshColor(Slider.Direction direction)
        {
            var go = Widget("Bar", typeof(Image), typeof(PercentChangeUIMeshColor));
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 10);
            var effect = go.GetComponent<PercentChangeUIMeshColor>();
            SampleAssets.SetSerialized(effect, "direction", direction);
            go.SetActive(true);
            effect.Color = Color.green;
            return (go.GetComponent<Image>(), effect);
        }

        /// <summary>
        /// At Percent 0.3 the quad splits into two, 8 vertices: the first four stay white and the
        /// last four turn green. With the default centred pivot the bar spans −50 to 50, so the
        /// filled 30% from the right edge starts at 50 − 30 = 20, where both halves meet. At
        /// Percent 1 the mesh is a single green quad again.
        /// </summary>
        [Fact]
        public void U10_RightToLeftSplitsTheQuadAndColoursTheFilledPart()
        {
            var (image, effect) = MeshColor(Slider.Direction.RightToLeft);
            effect.Percent = 0.3f;
            // The mesh is read only after a frame has run.
            Frame();
            Assert.Equal(8, image.mesh.vertices.Count);
            Assert.Equal(new[] { Color.white, Color.white, Color.white, Color.white, Color.green, Color.green, Color.green, Color.green }, image.mesh.colors);
            Assert.Equal(20, image.mesh.vertices[2].x, 3);
            Assert.Equal(20, image.mesh.vertices[4].x, 3);
            effect.Percent = 1;
            Frame();
            Assert.Equal(Enumerable.Repeat(Color.green, 4), image.mesh.colors);
        }

        /// <summary>
        /// A bar with Percent at its default and a LeftToRight bar at 0.5 both keep the plain four
        /// white vertices.
        /// </summary>
        [Fact]
        public void U10_TheMeshIsLeftAloneAtZeroOrInAnotherDirection()
        {
            var (image, effect) = MeshColor(Slider.Direction.RightToLeft);
            Frame();
            Assert.Equal(Enumerable.Repeat(Color.white, 4), image.mesh.colors);
            var (other, otherEffect) = MeshColor(Slider.Direction.LeftToRight);
            otherEffect.Percent = 0.5f;
            Frame();
            Assert.Equal(Enumerable.Repeat(Color.white, 4), other.mesh.colors);
        }

        /// <summary>
        /// The 300×300 rect sits at the screen centre, (960, 540). Its own box covers ±25 around
        /// that point, and the plugin box, 100 to the right, covers ±10 around (1060, 540). The
        /// point (1020, 540) lies inside the rect but outside both colliders, so the manager
        /// returns null.
        /// </summary>
        [Fact]
        public void U11_RaycastColliderImageIsHitOnlyInsideItsColliders()
        {
            var go = Widget("Shaped", typeof(RaycastColliderImage), typeof(BoxCollider2D));
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
            go.GetComponent<BoxCollider2D>().size = new Vector2(50, 50);
            var plugin = SampleAssets.Child("Plugin", go.transform, typeof(RectTransform), typeof(BoxCollider2D));
            plugin.transform.localPosition = new Vector3(100, 0);
            plugin.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
            // The plugin's collider is assigned through the serialized list before activation.
            SampleAssets.SetSerialized(go.GetComponent<RaycastColliderImage>(), "pluginCollider2Ds", new List<Collider2D> { plugin.GetComponent<BoxCollider2D>() });
            go.SetActive(true);
            Assert.Same(go, manager.GetUIObjAtScreenPosition(new Vector2(960, 540)));
            Assert.Same(go, manager.GetUIObjAtScreenPosition(new Vector2(1060, 545)));
            Assert.Null(manager.GetUIObjAtScreenPosition(new Vector2(1020, 540)));
        }

        /// <summary>
        /// Index 1 is past the only preset, so the rect keeps its default 100×100. Index 0 copies
        /// the pivot, anchored position, size and the 90° z rotation. GetRecordData returns the
        /// stored instance, and null for −1.
        /// </summary>
        [Fact]
        public void U12_RecorderAppliesAPresetAndIgnoresABadIndex()
        {
            var go = Widget("Recorded", typeof(RectTransformRecorder_List));
            var recorder = go.GetComponent<RectTransformRecorder_List>();
            var preset = new RectTransformRecorder_List.RectTransformRecordData
            {
                Pivot = new Vector2(0, 1), AnchorPosition = new Vector2(5, 6), LocalScale = Vector3.one * 2,
                LocalRotation = Quaternion.Euler(0, 0, 90), SizeDelta = new Vector2(30, 40)
            };
            SampleAssets.SetSerialized(recorder, "recordDatas", new List<RectTransformRecorder_List.RectTransformRecordData> { preset });
            var rect = go.GetComponent<RectTransform>();
            recorder.AsignDataToRectTransform(1, rect);
            Assert.Equal(new Vector2(100, 100), rect.sizeDelta);
            recorder.AsignDataToRectTransform(0, rect);
            Assert.Equal((preset.Pivot, preset.AnchorPosition, preset.SizeDelta), (rect.pivot, rect.anchoredPosition, rect.sizeDelta));
            Assert.Equal(90, rect.localEulerAngles.z, 3);
            Assert.Same(preset, recorder.GetRecordData(0));
            Assert.Null(recorder.GetRecordData(-1));
        }

        /// <summary>
        /// The camera's orthographic flag is set while inactive, before AdaptUIRTCameraSize is
        /// enabled.
        /// </summary>
        private AdaptUIRTCameraSize RTCamera(bool orthographic = true)
        {
            var go = new GameObject("RTCamera");
            go.SetActive(false);
            go.AddComponent<Camera>().orthographic = orthographic;
            var adapt = go.AddComponent<AdaptUIRTCameraSize>();
            go.SetActive(true);
            return adapt;
        }

        /// <summary>
        /// At 3840×2160, twice 1920×1080 on each axis, the adapter's screen points are half the
        /// camera's. Its ray at (1920, 1080) matches the camera's ray at (960, 540), and its
        /// WorldToScreenPoint result is doubled. At 1080p with a world-space canvas sized 960×540,
        /// the second camera also gets orthographic size 10.
        /// </summary>
        [Fact]
        public void U13_CameraSizeAndPointsScaleWithTheScreen()
        {
            Screen.SetResolution(3840, 2160, true);
            var adapt = RTCamera();
            var camera = adapt.GetComponent<Camera>();
            Assert.Equal(10, camera.orthographicSize);
            Assert.Equal(2000, camera.farClipPlane);
            Assert.Equal(camera.ScreenPointToRay(new Vector2(960, 540)).origin, adapt.ScreenPointToRay(new Vector2(1920, 1080)).origin);
            Assert.Equal(camera.WorldToScreenPoint(Vector3.one) * 2, adapt.WorldToScreenPoint(Vector3.one));
            Screen.SetResolution(1920, 1080, true);
            manager.Canvas.renderMode = RenderMode.WorldSpace;
            manager.Canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(960, 540);
            Assert.Equal(10, RTCamera().GetComponent<Camera>().orthographicSize);
        }

        /// <summary>
        /// A perspective camera keeps Unity's default orthographic size of 5, and the adapter
        /// returns a default ray direction and a zero screen point.
        /// </summary>
        [Fact]
        public void U13_DefaultsWhenNotSetUp()
        {
            var adapt = RTCamera(orthographic: false);
            Assert.Equal(5, adapt.GetComponent<Camera>().orthographicSize);
            Assert.Equal(default(Ray).direction, adapt.ScreenPointToRay(Vector2.one).direction);
            Assert.Equal(Vector3.zero, adapt.WorldToScreenPoint(Vector3.one));
        }

        [Fact]
        public void U14_EachLineIsShiftedByItsIndexTimesTheOffset()
        {
            var go = Widget("Text", typeof(CustomTMPText));
            var text = go.GetComponent<CustomTMPText>();
            text.text = "ab\nc d\nef";
            text.LineOffset = new Vector3(5, 0, 0);
            go.SetActive(true);
            Frame();
            Frame();
            var info = text.textInfo;
            Assert.Equal(3, info.lineCount);
            var e = info.lineInfo[2].firstCharacterIndex;
            var c = info.lineInfo[1].firstCharacterIndex;
            Assert.Equal(10, text.displayedVertices[info.characterInfo[e].vertexIndex].x);
            Assert.Equal(5, text.displayedVertices[info.characterInfo[c].vertexIndex].x);
            // The space has no quad, so d after it is shifted once, like c.
            Assert.Equal(25, text.displayedVertices[info.characterInfo[c + 2].vertexIndex].x);
            Assert.Equal(0, text.displayedVertices[info.characterInfo[0].vertexIndex].x);
        }

        private static List<RectTransform> Children(Transform parent, int count) =>
            Enumerable.Range(0, count).Select(i => Rect("Child" + i, parent, 100, 100)).ToList();

        /// <summary>
        /// Three 100-wide cells with spacing 10 fit in 330, so child 4 sits in row 1, column 1.
        /// From the upper-left its x is 50 + 110 = 160 plus one row's 20 start offset, giving 180,
        /// and its y is −50 − 110 = −160. From the lower-right the steps run the other way: 250 −
        /// 110 − 20 = 120 and 60 + 110 = 170.
        /// </summary>
        [Fact]
        public void U15_GridPlacesChildrenFromItsStartCornerWithTheSkew()
        {
            var go = Widget("Grid", typeof(CustomGridLayoutGroup));
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(330, 330);
            var grid = go.GetComponent<CustomGridLayoutGroup>();
            grid.spacing = new Vector2(10, 10);
            grid.startOffset = new Vector2(20, 0);
            var children = Children(go.transform, 5);
            go.SetActive(true);
            Frame();
            Assert.Equal(new Vector2(50, -50), children[0].anchoredPosition);
            Assert.Equal(new Vector2(180, -160), children[4].anchoredPosition);
            grid.startCorner = TextAnchor.LowerRight;
            // The rect is marked for rebuild so the next frame lays out again with the new corner.
            LayoutRebuilder.MarkLayoutForRebuild(grid.transform as RectTransform);
            Frame();
            Assert.Equal(new Vector2(250, 60), children[0].anchoredPosition);
            Assert.Equal(new Vector2(120, 170), children[4].anchoredPosition);
            // Unity's Destroy takes effect at the end of the frame, so two frames run before child
            // 1 is checked in the first slot at (250, 60).
            Object.Destroy(children[0].gameObject);
            Frame();
            Frame();
            Assert.Equal(new Vector2(250, 60), children[1].anchoredPosition);
        }

        /// <summary>
        /// Children stack 100 apart downward from the top. Each x is padding 4 plus half width 50
        /// plus its index times 15, giving 54, 69 and 84.
        /// </summary>
        [Fact]
        public void U15_VerticalLayoutStepsEachChildSideways()
        {
            var go = Widget("Column", typeof(CustomVerticalLayoutGroup));
            var column = go.GetComponent<CustomVerticalLayoutGroup>();
            column.horizontalOffset = 15;
            column.padding.left = 4;
            var children = Children(go.transform, 3);
            go.SetActive(true);
            Frame();
            Assert.Equal(new[] { 54f, 69f, 84f }, children.Select(c => c.anchoredPosition.x));
            Assert.Equal(new[] { -50f, -150f, -250f }, children.Select(c => c.anchoredPosition.y));
        }

        /// <summary>
        /// With the placeholder dropdown at −1, the sample shows its error text. Once both
        /// dropdowns have values, the text lists the plain one first and then the one with the
        /// placeholder.
        /// </summary>
        [Fact]
        public void U16_DropdownSampleShowsBothSelectionsOrTheError()
        {
            var go = Widget("Sample", typeof(DropdownSample));
            var sample = go.GetComponent<DropdownSample>();
            var text = SampleAssets.Child("Label", go.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            var plain = SampleAssets.Child("Plain", go.transform, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
            var withPlaceholder = SampleAssets.Child("WithPlaceholder", go.transform, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
            SampleAssets.SetSerialized(sample, "text", text);
            SampleAssets.SetSerialized(sample, "dropdownWithoutPlaceholder", plain);
            SampleAssets.SetSerialized(sample, "dropdownWithPlaceholder", withPlaceholder);
            go.SetActive(true);
            withPlaceholder.value = -1;
            sample.OnButtonClick();
            Assert.Equal("Error: Please make a selection", text.text);
            plain.value = 2;
            withPlaceholder.value = 0;
            sample.OnButtonClick();
            Assert.Equal("Selected values:\n2 - 0", text.text);
        }
    }
}
