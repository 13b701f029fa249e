/*
 * Plays Level01 through a Level01Host, which takes text commands ("click Name", "click x y" for a
 * screen point, "wait seconds") and is then checked by looking up scene objects by name. The
 * command arrays build on each other, each adding the taps and waits that move the flow one or
 * more steps further. Each test therefore replays the whole path from GameStart and then checks
 * one stretch of play. FlowState gives strings of the form "step N StepXX" and, once the level
 * ends, "AllLevelClearState".
 */
using System.Linq;
using Examples.Level01;
using GamePlay.Level;
using GamePlay.Level.Level01;
using GamePlay.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Level01 played from GameStart in the example's own scene, as a user plays it.
    /// </summary>
    public class Level01Tests
    {
        /// <summary>
        /// G2 shows the intro reaching Step03 about 2.05 s after start, so 2.2 s clears it with
        /// some margin.
        /// </summary>
        private static readonly string[] ToStep03 = { "wait 2.2" };
        /// <summary>
        /// G3 shows that the first trash tap gives Step04 and the second gives Step06 ("step 5");
        /// each needs its 0.5 s bounce to finish.
        /// </summary>
        private static readonly string[] ToStep06 = ToStep03.Concat(new[] { "click TrashBack", "wait 0.5", "click TrashBack", "wait 0.5" }).ToArray();
        /// <summary>
        /// Per G4, these four pickups fill slots 1 to 4 in this order: Water from the box, Oil,
        /// Wire, Magnet.
        /// </summary>
        private static readonly string[] Pickups = { "click Box", "wait 0.6", "click ShelfOil", "wait 0.6", "click Wire", "wait 0.6", "click Magnet", "wait 0.6" };
        /// <summary>
        /// Slot2 holds the oil; the 5 s wait covers the 1 s use animation and the mouse's walk to
        /// the oil, which G5 sees reaching Step07 after 5 s.
        /// </summary>
        private static readonly string[] ToStep07 = ToStep06.Concat(Pickups).Concat(new[] { "click Slot2", "wait 5" }).ToArray();
        /// <summary>
        /// Slot4 holds the magnet, which pulls the battery into the freed slot 2 within about 2 s
        /// (see G6).
        /// </summary>
        private static readonly string[] ToStep08 = ToStep07.Concat(new[] { "click Slot4", "wait 2" }).ToArray();
        private static readonly string[] ToStep09 = ToStep08.Concat(new[] { "click RobotArm", "wait 1" }).ToArray();
        /// <summary>
        /// After one tap on the thruster the flow is expected at "step 10 Step11", per G8.
        /// </summary>
        private static readonly string[] ToStep11 = ToStep09.Concat(new[] { "click BrokenThruster", "wait 0.5" }).ToArray();
        /// <summary>
        /// The first Ebox tap opens the box and the second shows the wiring panel; the panel needs
        /// the 1 s wait to appear.
        /// </summary>
        private static readonly string[] ShowPanel = ToStep11.Concat(new[] { "click Ebox", "click Ebox", "wait 1" }).ToArray();
        /// <summary>
        /// InputBtn2 then Gate passes the wiring, and a tap at screen point 100,100 away from the
        /// panel hides it and moves on to Step12.
        /// </summary>
        private static readonly string[] ToStep12 = ShowPanel.Concat(new[] { "click InputBtn2", "click Gate", "click 100 100", "wait 1" }).ToArray();
        /// <summary>
        /// Code(6, 8, 1, 0) taps Digit1 six times, Digit2 eight times, Digit3 once and Digit4 not
        /// at all. The 1.5 s wait covers the cabinet opening, which G10 sees between 0.9 and 1.1 s.
        /// </summary>
        private static readonly string[] ToStep13 = ToStep12.Concat(Code(6, 8, 1, 0)).Concat(new[] { "wait 1.5", "click Banner", "wait 1" }).ToArray();
        /// <summary>
        /// Slot4 now holds the banner: the used magnet freed slot 4, which was the only empty slot
        /// when the banner arrived.
        /// </summary>
        private static readonly string[] ToStep15 = ToStep13.Concat(new[] { "click Slot4", "wait 1", "click Thruster" }).ToArray();
        /// <summary>
        /// Slot1 holds the water; G12 sees Step16 reached 2.5 s after this tap, so 3 s is enough.
        /// </summary>
        private static readonly string[] ToStep16 = ToStep15.Concat(new[] { "click Slot1", "wait 3" }).ToArray();

        /// <summary>
        /// Expands each count into that many taps on its digit button. Example: Code(6, 8, 1) gives
        /// six "click Digit1", eight "click Digit2" and one "click Digit3". A zero adds nothing.
        /// </summary>
        private static string[] Code(params int[] digits) =>
            digits.SelectMany((d, i) => Enumerable.Repeat("click Digit" + (i + 1), d)).ToArray();

        /// <summary>
        /// Each call builds a fresh host that starts from GameStart (G1), so state is never shared
        /// between tests. With no commands it returns just after start.
        /// </summary>
        private static Level01Host Play(params string[] commands)
        {
            var host = new Level01Host();
            foreach (var command in commands) host.Execute(command);
            return host;
        }

        /// <summary>
        /// The true argument includes inactive objects, so hidden items can be found. Single throws
        /// when no object or more than one object has the name, so every name used here must be
        /// unique in the scene.
        /// </summary>
        private static GameObject Find(string name) =>
            Object.FindObjectsOfType<Transform>(true).Single(t => t.name == name).gameObject;

        private static T Find<T>(string name) where T : Component => Find(name).GetComponent<T>();
        /// <summary>
        /// activeInHierarchy is false when any parent is inactive, so an object under a hidden
        /// parent counts as not shown.
        /// </summary>
        private static bool Shown(string name) => Find(name).activeInHierarchy;
        private static InventoryItem Slot(int i) => Find<InventoryItem>("Slot" + i);
        /// <summary>
        /// Looked up again on each access rather than cached, so it always reflects the current
        /// scene.
        /// </summary>
        private static Level01View View => Find<Level01View>("LevelView");

        [Fact]
        public void G1_GameStartLoadsLevel01AndBeginsStep02()
        {
            var host = Play();
            // Level id 0 is the first level; GameStart must be gone once the level scene has
            // replaced it.
            Assert.Equal(0, LevelMgr.Instance.CurLevelId);
            Assert.Equal("step 1 Step02", host.FlowState());
            Assert.NotNull(GameObject.Find("LevelView"));
            Assert.Null(GameObject.Find("GameStart"));
        }

        [Fact]
        public void G2_IntroFadesTheVignetteThenTheDialogAndWigglesTheArm()
        {
            var host = Play();
            View.GlobalVolume.profile.TryGet(out Vignette vignette);
            var angle = View.DialogArm.transform.localEulerAngles.z;
            // Only 0.05 s in, the arm's z rotation must already differ, so the wiggle starts at
            // once.
            host.Wait(0.05f);
            Assert.NotEqual(angle, View.DialogArm.transform.localEulerAngles.z);
            // At 0.75 s the vignette is about half faded while the dialog box is still fully
            // transparent, so the dialog fade only starts after the vignette fade.
            host.Wait(0.7f);
            Assert.InRange(vignette.intensity.value, 0.45f, 0.55f);
            Assert.Equal(0, View.DialogBox.color.a);
            // At 1.75 s the dialog is about half visible and the arm's alpha matches the box's
            // alpha exactly, so both fade together.
            host.Wait(1f);
            Assert.InRange(View.DialogBox.color.a, 0.4f, 0.6f);
            Assert.Equal(View.DialogBox.color.a, View.DialogArm.color.a);
            Assert.Equal("step 1 Step02", host.FlowState());
            // At 2.05 s both fades have ended and only then does the flow move to Step03.
            host.Wait(0.3f);
            Assert.Equal(0, vignette.intensity.value);
            Assert.Equal(1, View.DialogArm.color.a);
            Assert.Equal("step 2 Step03", host.FlowState());
        }

        [Fact]
        public void G3_OnlyATapOnTheTrashBouncesItAndCompletesTheStep()
        {
            var host = Play(ToStep03);
            // A tap on the wrong object at Step03 must leave the step unchanged.
            host.Execute("click RobotArm");
            host.Wait(0.5f);
            Assert.Equal("step 2 Step03", host.FlowState());
            host.Execute("click TrashBack");
            host.Wait(0.05f);
            // Mid-bounce the trash is larger than its 0.8 resting scale; after the bounce it
            // settles back to 0.8.
            Assert.True(View.TrashRoot.localScale.x > 0.8f);
            host.Wait(0.5f);
            Assert.InRange(View.TrashRoot.localScale.x, 0.799f, 0.801f);
            Assert.Equal("step 3 Step04", host.FlowState());
            host.Execute("click TrashBack");
            host.Wait(0.5f);
            Assert.Equal("step 5 Step06", host.FlowState());
        }

        [Fact]
        public void G4_TheMousePatrolsAndShelfItemsFlyIntoTheInventoryOnce()
        {
            var host = Play(ToStep06);
            // By now 3.2 s have passed since start; the two checks pin the mouse near x 4 and then
            // further left a second later, so it is patrolling.
            host.Wait(2.85f);
            Assert.InRange(View.Mouse.transform.position.x, 3.8f, 4.2f);
            host.Wait(1f);
            Assert.InRange(View.Mouse.transform.position.x, 1f, 3.5f);
            foreach (var command in Pickups) host.Execute(command);
            // A second tap on the oil after its pickup must not add a second oil, so the slot list
            // stays the same.
            host.Execute("click ShelfOil");
            host.Wait(0.6f);
            Assert.Equal(new[] { ItemType.Water, ItemType.Oil, ItemType.Wire, ItemType.Magnet, ItemType.None, ItemType.None },
                Enumerable.Range(1, 6).Select(i => Slot(i).ItemType));
            Assert.True(Shown("Slot1Water") && Shown("Slot4Magnet") && Shown("BoxOpen"));
            Assert.False(Shown("Water") || Shown("ShelfOil") || Shown("Box"));
        }

        [Fact]
        public void G5_UsingTheOilShowsItAndTheMouseStopsThere()
        {
            var host = Play(ToStep06.Concat(Pickups).ToArray());
            // Both the use animation and the emptied slot appear at once, before any wait.
            host.Execute("click Slot2");
            Assert.True(Shown("UseOil"));
            Assert.Equal(ItemType.None, Slot(2).ItemType);
            host.Wait(1f);
            Assert.True(Shown("Oil"));
            Assert.False(Shown("UseOil"));
            host.Wait(4f);
            Assert.Equal("step 6 Step07", host.FlowState());
            // The mouse stops near x 1, where the oil lies, and stays put for the next second.
            var x = View.Mouse.transform.position.x;
            Assert.InRange(x, 0.9f, 1.1f);
            host.Wait(1f);
            Assert.Equal(x, View.Mouse.transform.position.x);
        }

        [Fact]
        public void G6_TheMagnetPullsTheBatteryIntoTheInventory()
        {
            var host = Play(ToStep07);
            host.Execute("click Slot4");
            Assert.True(Shown("UseMagnet"));
            host.Wait(1f);
            Assert.True(Shown("Battery"));
            // The battery appears after 1 s, and by then the mouse is shut down.
            Assert.True(View.Mouse.IsShutDown);
            host.Wait(1f);
            Assert.False(Shown("Battery"));
            // The battery lands in slot 2, the slot freed by the oil.
            Assert.Equal(ItemType.Bettery, Slot(2).ItemType);
            Assert.True(Shown("Slot2Battery"));
            Assert.Equal("step 7 Step08", host.FlowState());
        }

        [Fact]
        public void G7_TheArmRepairsTheRobot()
        {
            var host = Play(ToStep08);
            host.Execute("click RobotArm");
            host.Wait(1f);
            Assert.False(Shown("RobotArm") || Shown("DeadRobot"));
            Assert.True(Shown("Robot"));
            // The repair hides the arm's dialog bubble.
            Assert.Equal(0, View.DialogArm.color.a);
            Assert.Equal("step 8 Step09", host.FlowState());
        }

        [Fact]
        public void G8_TheThrusterBubbleFadesOnATapAndTheSpannerBubbleShows()
        {
            var host = Play(ToStep09);
            Assert.Equal(1, View.DialogThruster.color.a);
            host.Execute("click BrokenThruster");
            host.Wait(0.5f);
            Assert.Equal(0, View.DialogThruster.color.a);
            Assert.True(Shown("DialogSpanner"));
            Assert.Equal("step 10 Step11", host.FlowState());
        }

        [Fact]
        public void G9_RedGreenOrPassesTheWiringAndTheNextPressHidesIt()
        {
            var host = Play(ToStep11);
            // The first Ebox tap only opens the box; the wiring panel ("Electric") comes with the
            // second tap.
            host.Execute("click Ebox");
            Assert.True(Shown("EboxOpen"));
            Assert.False(Shown("Electric"));
            host.Execute("click Ebox");
            host.Wait(1f);
            Assert.True(Shown("Electric") && Shown("Light1Green") && Shown("Light3Red"));
            host.Execute("click InputBtn2");
            host.Execute("click Gate");
            // Passing lights the room, shows the code shadow, turns light 3 green and sets the
            // background to white. The step does not advance until the panel is dismissed.
            Assert.True(Shown("LightOn") && Shown("CodeShadow") && Shown("Light3Green"));
            Assert.Equal(Color.white, View.Bg.color);
            Assert.Equal("step 10 Step11", host.FlowState());
            host.Execute("click 100 100");
            host.Wait(1f);
            Assert.False(Shown("Electric"));
            Assert.Equal("step 11 Step12", host.FlowState());
        }

        [Fact]
        public void G10_TheRightCodeOpensTheCabinetAndTheBannerGoesToTheInventory()
        {
            var host = Play(ToStep12);
            // Ten taps wrap digit 1 from 0 back round to "0". Six more taps on Digit1 give 6, so
            // the code is 6, 8, 1, 0, with Digit4 never tapped.
            foreach (var command in Code(10, 8, 1)) host.Execute(command);
            Assert.Equal("0", Find<TMP_Text>("Digit1Text").text);
            foreach (var command in Code(6)) host.Execute(command);
            Assert.Equal(Color.green, Find<TMP_Text>("Digit4Text").color);
            // The cabinet must still be closed at 0.9 s and open by 1.1 s.
            host.Wait(0.9f);
            Assert.False(Shown("CabinetOpen"));
            host.Wait(0.2f);
            Assert.True(Shown("CabinetOpen") && Shown("Banner"));
            // The banner is tapped twice, 0.1 s apart. The later checks show it lands in slot 4
            // and in only one slot.
            host.Execute("click Banner");
            host.Wait(0.1f);
            host.Execute("click Banner");
            host.Wait(1f);
            Assert.Equal(ItemType.Banner, Slot(4).ItemType);
            Assert.Single(Object.FindObjectsOfType<InventoryItem>(true), slot => slot.ItemType == ItemType.Banner);
            Assert.Equal("step 12 Step13", host.FlowState());
        }

        [Fact]
        public void G11_TheBannerSwapsTheThrusterWhichThenGoesOntoTheRobot()
        {
            var host = Play(ToStep13);
            // Using the banner shows its animation at once. After 1 s the working thruster
            // replaces the broken one (Step14), and tapping the new thruster mounts it on the
            // robot (Step15).
            host.Execute("click Slot4");
            Assert.True(Shown("UseBanner"));
            host.Wait(1f);
            Assert.True(Shown("Thruster"));
            Assert.False(Shown("BrokenThruster") || Shown("UseBanner"));
            Assert.Equal("step 13 Step14", host.FlowState());
            host.Execute("click Thruster");
            Assert.True(Shown("RobotThruster"));
            Assert.Equal("step 14 Step15", host.FlowState());
        }

        [Fact]
        public void G12_TheWaterGrowsTheVines()
        {
            var host = Play(ToStep15);
            // The water step starts with a dialog bubble. The vines' Animator "Grow" bool is set
            // after 1 s, but the step only advances about 1.5 s later.
            Assert.True(Shown("DialogBubble"));
            host.Execute("click Slot1");
            Assert.True(Shown("UseWater"));
            host.Wait(1f);
            Assert.True(View.Vines.Animator.GetBool("Grow"));
            Assert.Equal("step 14 Step15", host.FlowState());
            host.Wait(1.5f);
            Assert.Equal("step 15 Step16", host.FlowState());
        }

        [Fact]
        public void G13_TheRobotFliesAwayAndTheScreenFadesToBlack()
        {
            var host = Play(ToStep16);
            Assert.True(Shown("RobotBubble"));
            // After 3 s the robot sits exactly on RobotFlyPoint with the audio still at full
            // volume. By 6.1 s the colour filter has reached black, the volume has reached 0 and
            // the flow has reached AllLevelClearState.
            View.GlobalVolume.profile.TryGet(out ColorAdjustments color);
            host.Wait(3f);
            Assert.Equal(View.RobotFlyPoint.position, View.NormalRobot.transform.position);
            Assert.Equal(1, View.AudioSource.volume);
            host.Wait(3.1f);
            Assert.Equal(Color.black, color.colorFilter.value);
            Assert.Equal(0, View.AudioSource.volume);
            Assert.Equal("AllLevelClearState", host.FlowState());
        }

        [Fact]
        public void Rule_AnItemUsedOutsideItsStepIsKept()
        {
            // At Step06 the magnet and wire have no use yet, so tapping them must leave both in
            // their slots and start no use animation.
            var host = Play(ToStep06.Concat(Pickups).ToArray());
            host.Execute("click Slot4");
            host.Execute("click Slot3");
            host.Wait(1f);
            Assert.Equal(ItemType.Magnet, Slot(4).ItemType);
            Assert.Equal(ItemType.Wire, Slot(3).ItemType);
            Assert.False(Shown("UseMagnet"));
        }

        [Fact]
        public void Rule_AFullInventoryDropsAPickup()
        {
            var host = Play(ToStep06);
            // SetItem fills all six slots directly, so the wire pickup has nowhere to go; it stays
            // in the scene and no slot changes.
            for (int i = 1; i <= 6; i++) Slot(i).SetItem(ItemType.Banner);
            host.Execute("click Wire");
            host.Wait(1f);
            Assert.All(Enumerable.Range(1, 6), i => Assert.Equal(ItemType.Banner, Slot(i).ItemType));
            Assert.True(Shown("Wire"));
        }

        [Fact]
        public void Rule_AWrongCodeKeepsTheCabinetClosed()
        {
            var host = Play(ToStep12);
            // Code(0, 0, 0, 1) taps Digit4 once, and Code(6, 8, 1) then makes the code 6, 8, 1, 1,
            // one digit off the working 6, 8, 1, 0.
            foreach (var command in Code(0, 0, 0, 1).Concat(Code(6, 8, 1))) host.Execute(command);
            host.Wait(1.5f);
            Assert.False(Shown("CabinetOpen"));
            Assert.NotEqual(Color.green, Find<TMP_Text>("Digit1Text").color);
        }

        [Fact]
        public void Rule_AWrongWiringDoesNotPass()
        {
            var host = Play(ShowPanel);
            // Pressing InputBtn1 as well as InputBtn2 fails the gate: no light comes on and light
            // 3 stays red. Tapping away then leaves the panel up and the step unchanged.
            host.Execute("click InputBtn1");
            host.Execute("click InputBtn2");
            host.Execute("click Gate");
            Assert.False(Shown("LightOn"));
            Assert.True(Shown("Light3Red"));
            host.Execute("click 100 100");
            host.Wait(1f);
            Assert.True(Shown("Electric"));
            Assert.Equal("step 10 Step11", host.FlowState());
        }

        [Fact]
        public void Rule_TheMouseStopsOnlyOverTheOil()
        {
            var host = Play(ToStep06);
            // Without the oil the mouse keeps moving even after 8 s, and the step stays at Step06.
            host.Wait(8f);
            Assert.Equal("step 5 Step06", host.FlowState());
            var x = View.Mouse.transform.position.x;
            host.Wait(0.2f);
            Assert.NotEqual(x, View.Mouse.transform.position.x);
        }
    }
}
