/*
 * Checks UIManager and the UI helpers on a fresh EngineHost scene, built again for each test
 * because xUnit makes a new instance of the class for every test. The constructor resets the host
 * and sets a 1920x1080 screen. It registers the UIRoot, the sample panel and an OtherPanel prefab
 * that need the global mask, creates the manager and logs its four open and close events as
 * strings in `events`. It then runs one frame. Frame moves the engine on by 1/60 s, and Mouse sets
 * the pointer and then runs a frame so the event system can act on it. The tests cover panel
 * lifetime, the global mask, sub-UIs, event listener components, graphic profiles, UI raycast
 * queries and screen and rect helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORDALIX.UIFramework;
using Examples.UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Has a prefab registered in the constructor, with needGlobalMask set to true.
    /// </summary>
    public class OtherPanel : UIPanel { }

    /// <summary>
    /// Gets no prefab, so opening it exercises the missing-resource path.
    /// </summary>
    public class MissingPanel : UIPanel { }

    /// <summary>
    /// The UI framework under UIManager, with the example's UIRoot and sample panel prefabs.
    /// </summary>
    public class UIFrameworkTests
    {
        private readonly UIManager manager;
        /// <summary>
        /// Filled by the manager event handlers with entries such as "opened SamplePanel" or "sub
        /// closed", in the order they fire.
        /// </summary>
        private readonly List<string> events = new List<string>();
        /// <summary>
        /// The centre of the 1920x1080 screen, where the sample panel's button lies.
        /// </summary>
        private static readonly Vector2 Middle = new Vector2(960, 540);

        public UIFrameworkTests()
        {
            EngineHost.Reset();
            Screen.SetResolution(1920, 1080, true);
            SampleAssets.RegisterUIRoot();
            SampleAssets.RegisterSamplePanel(needGlobalMask: true);
            // The prefab is kept inactive and named with the type's full name. It is stored under
            // "UIPanel/" plus that name, the path U1 expects OpenPanel to load a panel from.
            var other = new GameObject(typeof(OtherPanel).FullName);
            other.SetActive(false);
            SampleAssets.SetSerialized(other.AddComponent<OtherPanel>(), "needGlobalMask", true);
            EngineHost.RegisterAsset("UIPanel/" + typeof(OtherPanel).FullName, other);
            manager = new GameObject("UIManager").AddComponent<UIManager>();
            manager.OnPanelOpened += p => events.Add("opened " + p.GetType().Name);
            manager.OnPanelClosed += p => events.Add("closed " + p.GetType().Name);
            manager.OnSubUIOpened += s => events.Add("sub opened");
            manager.OnSubUIClosed += s => events.Add("sub closed");
            // One frame runs before any test so the manager's Canvas already exists (U1 checks
            // it).
            Frame();
        }

        private static void Frame() => EngineHost.RunFrame(1 / 60f);

        private static void Mouse(Vector2 position, bool pressed)
        {
            EngineHost.SetMouse(position, pressed);
            Frame();
        }

        /// <summary>
        /// Builds a pointer event for a given button so handlers can be called directly, with no
        /// mouse input.
        /// </summary>
        private static PointerEventData Pointer(PointerEventData.InputButton button = PointerEventData.InputButton.Left) =>
            new PointerEventData(EventSystem.current) { button = button };

        [Fact]
        public void U1_PanelsOpenFromResourcesAreReusedAndCloseForGood()
        {
            Assert.NotNull(manager.Canvas);
            var panel = manager.OpenPanel<SamplePanel>();
            Assert.Equal(UIState.Opened, panel.GetCurrentUIState());
            Assert.True(panel.CanvasGroup.blocksRaycasts);
            Assert.Equal(UIConfig.GetPanelSortIndex<SamplePanel>(), panel.GetComponent<Canvas>().sortingOrder);
            // A second open returns the same instance instead of a new copy.
            Assert.Same(panel, manager.OpenPanel<SamplePanel>());
            Assert.True(manager.GetPanel(out SamplePanel found) && found == panel);
            // Closing sets the alpha to 0 at once, but the panel is only destroyed after the next
            // frame. Unity's bool conversion then reports the destroyed object as false.
            manager.ClosePanel<SamplePanel>();
            Assert.Equal(0, panel.CanvasGroup.alpha);
            Frame();
            Assert.False(panel);
            Assert.False(manager.GetPanel(out SamplePanel _));
            var reopened = manager.OpenPanel<SamplePanel>();
            Assert.NotSame(panel, reopened);
            Assert.Equal(new[] { "opened SamplePanel", "closed SamplePanel", "opened SamplePanel" }, events);
            // A panel destroyed without being closed is replaced by a new, opened one.
            UnityEngine.Object.Destroy(reopened.gameObject);
            Frame();
            Assert.Equal(UIState.Opened, manager.OpenPanel<SamplePanel>().GetCurrentUIState());
            Assert.True(manager.GetPanel(out SamplePanel _));
        }

        [Fact]
        public void U1_AMissingPrefabGivesNullAndRegistersNothing()
        {
            // With no prefab, OpenPanel returns null, records no panel and raises no event.
            Assert.Null(manager.OpenPanel<MissingPanel>());
            Assert.False(manager.GetPanel(out MissingPanel _));
            Assert.Empty(events);
        }

        [Fact]
        public void U2_TheGlobalMaskHidesWhenAtMostOnePanelNeedsIt()
        {
            var mask = manager.GlobalMaskCanvas.gameObject;
            manager.OpenPanel<SamplePanel>();
            manager.OpenPanel<OtherPanel>();
            // Both open panels need the mask, so TryHideGlobalMask keeps it while two remain.
            // Closing OtherPanel alone also keeps it, and only a later TryHide with one user left
            // hides it.
            Assert.True(mask.activeSelf);
            manager.TryHideGlobalMask();
            Assert.True(mask.activeSelf);
            manager.ClosePanel<OtherPanel>();
            Assert.True(mask.activeSelf);
            manager.TryHideGlobalMask();
            Assert.False(mask.activeSelf);
        }

        [Fact]
        public void U2_ClosingAPanelWithoutTheMaskLeavesItForOneThatNeedsIt()
        {
            // Re-registering SamplePanel without the mask means closing it leaves the mask up for
            // OtherPanel, which still needs it.
            SampleAssets.RegisterSamplePanel(needGlobalMask: false);
            manager.OpenPanel<SamplePanel>();
            manager.OpenPanel<OtherPanel>();
            manager.ClosePanel<SamplePanel>();
            Assert.True(manager.GlobalMaskCanvas.gameObject.activeSelf);
        }

        [Fact]
        public void U3_SubUIsAreRecordedAndRaiseTheirEvents()
        {
            var panel = manager.OpenPanel<SamplePanel>();
            // The sample panel holds a SampleSubUI but no OtherSubUI. FindSibling of the sub-UI's
            // own type returns itself.
            Assert.True(panel.GetSubUI(out SampleSubUI subUI));
            Assert.False(panel.GetSubUI(out OtherSubUI _));
            Assert.Same(subUI, subUI.FindSibling<SampleSubUI>());
            Assert.Null(subUI.FindSibling<OtherSubUI>());
            // Closing and then opening the sub-UI raises "sub closed" and then "sub opened" after
            // the panel's own open event.
            subUI.Close();
            Assert.Equal(UIState.Closed, subUI.GetCurrentUIState());
            subUI.Open();
            Assert.Equal(UIState.Opened, subUI.GetCurrentUIState());
            Assert.Equal(new[] { "opened SamplePanel", "sub closed", "sub opened" }, events);
            // A sub-UI with no parent panel finds no siblings.
            var loose = SampleAssets.Child("Loose", null, typeof(OtherSubUI)).GetComponent<OtherSubUI>();
            Assert.Null(loose.FindSibling<SampleSubUI>());
        }

        /// <summary>
        /// Derives from SampleSubUI, but no sample prefab holds one, so lookups for it come back
        /// empty.
        /// </summary>
        public class OtherSubUI : SampleSubUI { }

        [Fact]
        public void U4_UIEventListenersFilterByButtonAndDisableWhenEmpty()
        {
            var go = new GameObject("Target");
            var fired = new List<string>();
            Action<BaseEventData, object[]> left = (d, a) => fired.Add("left");
            Action<BaseEventData, object[]> right = (d, a) => fired.Add("right");
            Action<BaseEventData, object[]> enter = (d, a) => fired.Add("enter");
            // The GameObject and Transform overloads both add listeners. Left uses the default
            // button, and right is filtered to the right button, so each click fires only its
            // matching listener.
            go.AddUIEventListener(UIEventType.PointerClick, left);
            go.transform.AddUIEventListener(UIEventType.PointerClick, right, PointerEventData.InputButton.Right);
            go.AddUIEventListener(UIEventType.PointerEnter, enter);
            ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerClickHandler);
            ExecuteEvents.Execute(go, Pointer(PointerEventData.InputButton.Right), ExecuteEvents.pointerClickHandler);
            Assert.Equal(new[] { "left", "right" }, fired);
            var listener = go.GetComponent<UIEventListener>();
            // Removing both click listeners leaves the enter listener, so the component stays
            // enabled. Removing that last one disables it, and adding a listener again re-enables
            // it.
            go.RemoveUIEventListener(UIEventType.PointerClick, left);
            go.transform.RemoveUIEventListener(UIEventType.PointerClick, right);
            Assert.True(listener.enabled);
            go.RemoveUIEventListener(UIEventType.PointerEnter, enter);
            Assert.False(listener.enabled);
            go.AddUIEventListener(UIEventType.PointerClick, left);
            Assert.True(listener.enabled);
            // RemoveAll both disables the component and drops its listeners: after it is enabled
            // again by hand, a click fires nothing and the count stays at 2.
            go.transform.RemoveAllUIEventListeners();
            Assert.False(listener.enabled);
            listener.enabled = true;
            ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerClickHandler);
            Assert.Equal(2, fired.Count);
        }

        [Fact]
        public void U5_PerFrameListenersRunEachFrameUntilRemoved()
        {
            var go = new GameObject("Ticker");
            // The 100x100 collider and a camera at z = -10 give the MouseOver event something to
            // hit.
            go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            var counts = new Dictionary<string, int>();
            // A local function that returns a counter for one event name; GetValueOrDefault makes
            // the first call store 1.
            Action<object[]> Count(string name) => args => counts[name] = counts.GetValueOrDefault(name) + 1;
            var update = Count("update");
            go.AddMonoEventListener(MonoEventType.Update, update);
            go.transform.AddMonoEventListener(MonoEventType.LateUpdate, Count("late"));
            go.AddMonoEventListener(MonoEventType.FixedUpdate, Count("fixed"));
            go.AddMonoEventListener(MonoEventType.MouseOver, Count("over"));
            go.AddMonoEventListener(MonoEventType.Destroy, Count("destroy"));
            // Six frames of 0.02 s each. Update, LateUpdate and MouseOver run once per frame.
            // FixedUpdate may run 5 or 6 times because fixed steps come from the time the frames
            // add up to.
            for (int i = 0; i < 6; i++) EngineHost.RunFrame(0.02f);
            Assert.Equal(6, counts["update"]);
            Assert.Equal(6, counts["late"]);
            Assert.InRange(counts["fixed"], 5, 6);
            Assert.Equal(6, counts["over"]);
            go.RemoveMonoEventListener(MonoEventType.Update, update);
            Frame();
            Assert.Equal(6, counts["update"]);
            // RemoveAll also clears the first Destroy listener, so only the one added again fires
            // and the count ends at 1, not 2.
            go.transform.RemoveAllMonoEventListeners();
            go.AddMonoEventListener(MonoEventType.Destroy, Count("destroy"));
            UnityEngine.Object.Destroy(go);
            Frame();
            Assert.Equal(1, counts["destroy"]);
        }

        [Fact]
        public void U5_RemovingOneListenerKeepsTheOthersUntilAllAreGone()
        {
            var go = new GameObject("Ticker");
            var updates = 0;
            Action<object[]> update = args => updates++;
            Action<object[]> late = args => { };
            go.AddMonoEventListener(MonoEventType.Update, update);
            go.AddMonoEventListener(MonoEventType.LateUpdate, late);
            // Removing the LateUpdate listener, and removing it again under Destroy where it was
            // never added, leaves Update running. Removing the last listener then disables
            // MonoEventListener.
            go.RemoveMonoEventListener(MonoEventType.LateUpdate, late);
            go.RemoveMonoEventListener(MonoEventType.Destroy, late);
            Frame();
            Assert.Equal(1, updates);
            go.RemoveMonoEventListener(MonoEventType.Update, update);
            Assert.False(go.GetComponent<MonoEventListener>().enabled);
        }

        /// <summary>
        /// The object is inactive while the profile is added and set up, so the setup is in place
        /// before the profile first runs on activation. The image's colour of white at 0.8 alpha is
        /// the original colour that the colour profiles multiply.
        /// </summary>
        private static T Profiled<T>(Action<T> setUp) where T : GraphicProfile
        {
            var go = SampleAssets.Child("Profiled", null);
            go.SetActive(false);
            var image = go.AddComponent<Image>();
            image.color = new Color(1, 1, 1, 0.8f);
            var profile = go.AddComponent<T>();
            profile.TargetGraphic = image;
            setUp(profile);
            go.SetActive(true);
            Frame();
            return profile;
        }

        /// <summary>
        /// Sends one left-button pointer event straight to the profile's object.
        /// </summary>
        private static void Send<T>(GraphicProfile profile, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler =>
            ExecuteEvents.Execute(profile.gameObject, Pointer(), handler);

        [Fact]
        public void U6_ColorProfileMultipliesTheOriginalColourWithoutCompounding()
        {
            var profile = Profiled<ColorProfile>(p =>
            {
                p.Normal = Color.white;
                p.Hover = new Color(1, 1, 1, 0.5f);
                p.Pressed = Color.red;
                p.NoInterable = Color.black;
            });
            var graphic = profile.TargetGraphic;
            Send(profile, ExecuteEvents.pointerEnterHandler);
            Send(profile, ExecuteEvents.pointerExitHandler);
            Send(profile, ExecuteEvents.pointerEnterHandler);
            // Hover (1, 1, 1, 0.5) times the original (1, 1, 1, 0.8) gives alpha 0.4. Entering,
            // leaving and entering again still gives 0.4, not 0.2, because the original colour is
            // multiplied and not the current one.
            Assert.Equal(new Color(1, 1, 1, 0.4f), graphic.color);
            Send(profile, ExecuteEvents.pointerDownHandler);
            // Pressed red times the original gives (1, 0, 0, 0.8). Leaving and then releasing
            // returns to white times the original, which is (1, 1, 1, 0.8).
            Assert.Equal(new Color(1, 0, 0, 0.8f), graphic.color);
            Send(profile, ExecuteEvents.pointerExitHandler);
            Send(profile, ExecuteEvents.pointerUpHandler);
            Assert.Equal(new Color(1, 1, 1, 0.8f), graphic.color);
            // Once not interactable, a pointer enter gives black times the original, which is (0,
            // 0, 0, 0.8), in place of the hover colour.
            profile.SetInteractable(false);
            Send(profile, ExecuteEvents.pointerEnterHandler);
            Assert.Equal(new Color(0, 0, 0, 0.8f), graphic.color);
        }

        [Fact]
        public void U6_TheOtherProfilesFollowThePointer()
        {
            // A 1x1 sprite; the sprite profile shows it as Normal. With no hover sprite set,
            // hovering is expected to clear the image's colour.
            var normal = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero);
            var sprite = Profiled<SpriteProfile>(p => p.Normal = normal);
            Assert.Same(normal, ((Image)sprite.TargetGraphic).sprite);
            Send(sprite, ExecuteEvents.pointerEnterHandler);
            Assert.Equal(Color.clear, sprite.TargetGraphic.color);

            var objects = Profiled<GameObjectProfile>(p =>
            {
                p.Normal = SampleAssets.Child("N", p.transform);
                p.Pressed = SampleAssets.Child("P", p.transform);
            });
            // Pressing shows the Pressed child and hides the Normal one.
            Send(objects, ExecuteEvents.pointerDownHandler);
            Assert.True(objects.Pressed.activeSelf && !objects.Normal.activeSelf);

            // The Animator starts with the normal bool set, and hovering swaps it for the hover
            // bool.
            var animated = Profiled<AnimationProfile>(p => p.gameObject.AddComponent<Animator>());
            var animator = animated.GetComponent<Animator>();
            Assert.True(animator.GetBool(AnimationProfile.NormalBool));
            Send(animated, ExecuteEvents.pointerEnterHandler);
            Assert.False(animator.GetBool(AnimationProfile.NormalBool));
            Assert.True(animator.GetBool(AnimationProfile.HoverBool));

            var start = Profiled<StartBtnSpriteProfile>(p =>
            {
                p.TargetImage = (Image)p.TargetGraphic;
                p.Hover = normal;
            });
            // Hovering puts the hover sprite on the target image and sets the material's
            // "_Boolean" int to 1.
            Send(start, ExecuteEvents.pointerEnterHandler);
            Assert.Same(normal, start.TargetImage.sprite);
            Assert.Equal(1, start.GetComponent<Image>().material.GetInt("_Boolean"));

            var manual = Profiled<ColorProfile>(p =>
            {
                // With NoAutoControl set, the hover colour is not applied and the original colour
                // stays.
                p.NoAutoControl = true;
                p.Hover = Color.black;
            });
            Send(manual, ExecuteEvents.pointerEnterHandler);
            Assert.Equal(new Color(1, 1, 1, 0.8f), manual.TargetGraphic.color);
        }

        [Fact]
        public void U6_PointerEventsFromTheMouseDriveTheButtonProfile()
        {
            var panel = manager.OpenPanel<SamplePanel>();
            // The button is expected at the screen centre: hover gives grey 0.8 and pressing gives
            // 0.5. Dragging off while held and then releasing outside ends at white.
            Mouse(Middle, false);
            Assert.Equal(new Color(0.8f, 0.8f, 0.8f), panel.Button.color);
            Mouse(Middle, true);
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), panel.Button.color);
            Mouse(new Vector2(10, 10), true);
            Mouse(new Vector2(10, 10), false);
            Assert.Equal(Color.white, panel.Button.color);
        }

        [Fact]
        public void U7_UIQueriesFindTheUIObjectsUnderAPoint()
        {
            var panel = manager.OpenPanel<SamplePanel>();
            // The added Image makes the panel itself a raycast target behind the button. The child
            // on layer 0 covers the button yet is never returned, so objects not on the layer the
            // queries use are skipped.
            panel.gameObject.AddComponent<Image>();
            var notUI = SampleAssets.Child("NotUI", panel.Button.transform, typeof(RectTransform), typeof(Image));
            notUI.layer = 0;
            Assert.Same(panel.Button.gameObject, manager.GetUIObjAtScreenPosition(Middle));
            // The index picks the nth hit from the top: 0 is the button, 1 the panel and 2
            // nothing. At 10,10 only the panel is hit, and a button with raycastTarget off is
            // passed over.
            Assert.Same(panel.gameObject, manager.GetUIObjAtScreenPosition(Middle, 1));
            Assert.Null(manager.GetUIObjAtScreenPosition(Middle, 2));
            Assert.Same(panel.gameObject, manager.GetUIObjAtScreenPosition(new Vector2(10, 10)));
            panel.Button.raycastTarget = false;
            Assert.Same(panel.gameObject, manager.GetUIObjAtScreenPosition(Middle));
            panel.Button.raycastTarget = true;
            Assert.True(manager.IsPointerOverUI(Middle));
            var clicks = 0;
            panel.Button.AddUIEventListener(UIEventType.PointerClick, (d, a) => clicks++);
            // One click is sent at a given point and one at the mouse position, so the count
            // reaches 2.
            manager.TriggerUIEventAtScreenPosition(ExecuteEvents.pointerClickHandler, Middle);
            EngineHost.SetMouse(Middle, false);
            manager.TriggerUIEventAtCurrentInputPosition(ExecuteEvents.pointerClickHandler);
            Assert.Equal(2, clicks);
            Vector2 clickedAt = default;
            panel.Button.AddUIEventListener(UIEventType.PointerClick, (d, a) => clickedAt = ((PointerEventData)d).position);
            EngineHost.SetMouse(new Vector2(1800, 1000), false);
            // The event carries the position passed in, 1010,540, and not the mouse position at
            // 1800,1000.
            manager.TriggerUIEventAtScreenPosition(ExecuteEvents.pointerClickHandler, new Vector2(1010, 540));
            Assert.Equal(new Vector2(1010, 540), clickedAt);
            // A layout marked for rebuild stays queued until the next frame runs.
            LayoutRebuilder.MarkLayoutForRebuild(panel.RectTransform);
            Assert.True(manager.IsLayoutInRebuildQueue(panel.RectTransform));
            Frame();
            Assert.False(manager.IsLayoutInRebuildQueue(panel.RectTransform));
        }

        [Fact]
        public void U8_ScreenShotsAndRectHelpers()
        {
            var panel = manager.OpenPanel<SamplePanel>();
            var button = panel.Button.rectTransform;
            Texture2D whole = null;
            Sprite shot = null;
            // Screenshot callbacks wait for the next frame, so nothing is set until Frame runs.
            manager.GetScreenShotAsTexture(default, t => whole = t);
            manager.GetScreenShotAsSpriteByRectTransform(button, (s, t) => shot = s);
            Assert.Null(whole);
            Frame();
            Assert.Equal((1920, 1080), (whole.width, whole.height));
            // The 200x80 button sits at the centre: 960 - 100 = 860 and 540 - 40 = 500, which
            // gives the rect (860, 500, 200, 80) in both screen and world terms.
            Assert.Equal(new Rect(0, 0, 200, 80), shot.rect);
            Assert.Equal(new Rect(860, 500, 200, 80), manager.GetScreenRectOfRectTransform(button));
            Assert.Equal(new Rect(860, 500, 200, 80), manager.GetWorldRectOfRectTransform(button));
            // The button lies within the panel, but a rect moved 150 to the right is expected to
            // fall outside that range.
            Assert.True(manager.IsRectInOtherRange(button, panel.RectTransform));
            var far = SampleAssets.Child("Far", panel.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            far.anchoredPosition = new Vector2(150, 0);
            Assert.False(manager.IsRectInOtherRange(button, far));
            // At 2400x1080 the width is kept and the height becomes 2400 × 1080 / 1920 = 1350. At
            // 1440x1080 the 1920x1080 size is returned, and 1920x1080 stays as it is.
            Screen.SetResolution(2400, 1080, true);
            Assert.Equal(new Vector2Int(2400, 1350), manager.GetAdaptiveResolutionOfCurrentCanvasScaleRation());
            Screen.SetResolution(1440, 1080, true);
            Assert.Equal(new Vector2Int(1920, 1080), manager.GetAdaptiveResolutionOfCurrentCanvasScaleRation());
            Screen.SetResolution(1920, 1080, true);
            Assert.Equal(new Vector2Int(1920, 1080), manager.GetAdaptiveResolutionOfCurrentCanvasScaleRation());
        }
    }
}
