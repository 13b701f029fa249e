/*
 * Constructs Level01 piece by piece and fills in every field the gameplay components read;
 * Level01Host registers Build as the builder of the scene called Name. Build sets the static root
 * first, and the Make helpers parent each object to it unless given another parent, so they are
 * meant to be called only from inside Build. Clips, RedGreen and Text add to an object already
 * made: an Animator whose clips call a method at their end, a red and a green child, and a text
 * label. Objects that swap in place, such as the dead and the working robot, are made at one
 * position with one of them inactive.
 */
using System.Collections.Generic;
using System.Linq;
using GamePlay.FLowStates.Level01;
using GamePlay.Level.Level01;
using GamePlay.Level.Level01.Electric;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace Examples.Level01
{
    /// <summary>
    /// Builds the scene "Level01" in code, as the engine would load it from the scene file: every
    /// object is made under an inactive root, its fields are set, and then the root is activated.
    /// Art is a blank placeholder: a SpriteRenderer with no sprite.
    /// </summary>
    public static class Level01Scene
    {
        public const string Name = "Level01";

        /// <summary>
        /// Default parent for Make; each Build call replaces it with its own new root.
        /// </summary>
        private static Transform root;

        /// <summary>
        /// Every object gets a SpriteRenderer and a local position under parent, or under root when
        /// parent is null. With clickable, a square BoxCollider2D of side size lets the camera's
        /// Physics2DRaycaster hit it with the mouse; active false makes the object start hidden.
        /// </summary>
        private static GameObject Make(string name, float x, float y, Transform parent = null, bool active = true, bool clickable = false, float size = 1f)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent ?? root, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.AddComponent<SpriteRenderer>();
            if (clickable) go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// With no size argument, clickable objects made here get a 1 x 1 collider, which the gate,
        /// the input buttons and the lock digits resize afterwards.
        /// </summary>
        private static T Make<T>(string name, float x, float y, Transform parent = null, bool active = true, bool clickable = false) where T : Component =>
            Make(name, x, y, parent, active, clickable).AddComponent<T>();

        /// <summary>
        /// One clip is made per tuple. A non-null eventName puts a single AnimationEvent at time
        /// equal to the clip's length, calling that method when the clip ends. A null eventName
        /// gives a clip with no events, as for the vines' Idle clip of length 0.
        /// </summary>
        private static Animator Clips(GameObject go, params (string name, float length, string eventName)[] clips)
        {
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController
            {
                animationClips = clips.Select(c => new AnimationClip
                {
                    name = c.name, length = c.length,
                    events = c.eventName == null ? new AnimationEvent[0] : new[] { new AnimationEvent { functionName = c.eventName, time = c.length } }
                }).ToArray()
            };
            return animator;
        }

        /// <summary>
        /// For owner InputBtn1 this gives InputBtn1Red, shown, and InputBtn1Green, hidden, both at
        /// the owner's origin.
        /// </summary>
        private static (GameObject red, GameObject green) RedGreen(GameObject owner)
        {
            return (Make(owner.name + "Red", 0, 0, owner.transform), Make(owner.name + "Green", 0, 0, owner.transform, false));
        }

        private static TextMeshProUGUI Text(GameObject owner, string text)
        {
            var labelGo = new GameObject(owner.name + "Text");
            labelGo.transform.SetParent(owner.transform, false);
            var label = labelGo.AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static void Build()
        {
            root = new GameObject("Level01").transform;
            // Deactivated before any child exists, so no component below wakes until the last line
            // of Build, by which time every field set here is filled in.
            root.gameObject.SetActive(false);

            var camera = Make("MainCamera", 0, 0).AddComponent<Camera>();
            // At z -10 the camera stands in front of the sprites at z 0 and the background at z
            // 10.
            camera.transform.localPosition = new Vector3(0, 0, -10);
            // Together with the EventSystem and StandaloneInputModule below, this sends mouse
            // presses to the objects made with clickable.
            camera.gameObject.AddComponent<Physics2DRaycaster>();
            var eventSystem = new GameObject("EventSystem");
            eventSystem.transform.SetParent(root, false);
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<StandaloneInputModule>();

            var view = Make<Level01View>("LevelView", 0, 0);
            view.MainCamera = camera;
            view.GlobalVolume = Make<Volume>("GlobalVolume", 0, 0);
            view.GlobalVolume.profile = new VolumeProfile();
            view.GlobalVolume.profile.Add<Vignette>();
            view.GlobalVolume.profile.Add<ColorAdjustments>();
            view.AudioSource = Make<AudioSource>("Audio", 0, 0);
            view.Bg = Make("Bg", 0, 0).GetComponent<SpriteRenderer>();
            view.Bg.transform.localPosition = new Vector3(0, 0, 10);
            view.Bg.color = new Color(0.3f, 0.3f, 0.3f);

            // Dialog bubbles at the top left.
            view.DialogBox = Make("DialogBox", -5, 3.5f).GetComponent<SpriteRenderer>();
            view.DialogTextContent = "Help me fix my robot!";
            view.DialogArm = Make("DialogArm", 0, 0, view.DialogBox.transform).GetComponent<SpriteRenderer>();
            view.DialogThruster = Make("DialogThruster", 1, 0, view.DialogBox.transform, false).GetComponent<SpriteRenderer>();
            view.DialogSpanner = Make("DialogSpanner", 2, 0, view.DialogBox.transform, false).GetComponent<SpriteRenderer>();
            view.DialogBubble = Make("DialogBubble", 3, 0, view.DialogBox.transform, false).GetComponent<SpriteRenderer>();

            // Trash heap.
            view.TrashRoot = Make("TrashRoot", -7, -2).transform;
            // The scale carries to the children, so TrashBack's 2 x 2 collider covers 1.6 x 1.6
            // world units.
            view.TrashRoot.localScale = Vector3.one * 0.8f;
            view.TrashBack = Make("TrashBack", 0, 0, view.TrashRoot, clickable: true, size: 2);

            // The mouse enters from the right and patrols the floor.
            var mouse = Make("Mouse", 8, -3.5f);
            var wheels = new[] { Make("MouseWheelFront", -0.3f, -0.3f, mouse.transform).transform, Make("MouseWheelBack", 0.3f, -0.3f, mouse.transform).transform };
            var tail = Make("MouseTail", 0.5f, 0, mouse.transform).transform;
            var body = Make("MouseBody", 0, 0, mouse.transform).transform;
            view.Mouse = mouse.AddComponent<Mouse>();
            view.Mouse.Wheels = wheels;
            view.Mouse.TailRoot = tail;
            view.Mouse.MouseBody = body;
            // The entry point, both patrol points and the mouse share y -3.5, so the mouse moves
            // only along x; the right patrol point is the entry point's position.
            view.MouseMovPoint = Make("MouseEntryPoint", 4, -3.5f).transform;
            view.MousePatrolPoints = new[] { Make("MousePatrolLeft", -2, -3.5f).transform, Make("MousePatrolRight", 4, -3.5f).transform };
            view.Oil = Make("Oil", 1, -3.5f, active: false);
            view.Battery = Make("Battery", 1, -3, active: false);

            // Shelf with the closed box (water), oil, wire and magnet.
            var shelfGo = Make("Shelf", 6.5f, 1);
            view.Shelf = shelfGo.AddComponent<Shelf>();
            // Disabled, so Unity calls neither its OnEnable nor its Update until it is enabled
            // again, though its objects are shown.
            view.Shelf.enabled = false;
            view.Shelf.MainCamera = camera;
            // The closed box is shown; the open box and the water are hidden at the same spot, so
            // they can be swapped in place.
            view.Shelf.BoxClose = Make("Box", -1.5f, 0, shelfGo.transform, clickable: true, size: 0.8f);
            view.Shelf.BoxOpen = Make("BoxOpen", -1.5f, 0, shelfGo.transform, false);
            view.Shelf.Water = Make("Water", -1.5f, 0, shelfGo.transform, false);
            view.Shelf.Oil = Make("ShelfOil", -0.5f, 0, shelfGo.transform, clickable: true, size: 0.8f);
            view.Shelf.Wire = Make("Wire", 0.5f, 0, shelfGo.transform, clickable: true, size: 0.8f);
            view.Shelf.Magnet = Make("Magnet", 1.5f, 0, shelfGo.transform, clickable: true, size: 0.8f);

            // Inventory of six slots along the bottom.
            var inventoryGo = Make("Inventory", 0, -4.5f);
            var slots = new List<InventoryItem>();
            // Slot i sits at x = -3.75 + 1.1 i, from -2.65 for Slot1 to 2.85 for Slot6, and holds
            // one hidden child per item, so showing an item in a slot means activating one child.
            for (int i = 1; i <= 6; i++)
            {
                var slotGo = Make("Slot" + i, -3.75f + i * 1.1f, 0, inventoryGo.transform, clickable: true);
                var slot = slotGo.AddComponent<InventoryItem>();
                slot.Water = Make(slotGo.name + "Water", 0, 0, slotGo.transform, false);
                slot.Oil = Make(slotGo.name + "Oil", 0, 0, slotGo.transform, false);
                slot.Wire = Make(slotGo.name + "Wire", 0, 0, slotGo.transform, false);
                slot.Magnet = Make(slotGo.name + "Magnet", 0, 0, slotGo.transform, false);
                slot.Banner = Make(slotGo.name + "Banner", 0, 0, slotGo.transform, false);
                slot.Bettery = Make(slotGo.name + "Battery", 0, 0, slotGo.transform, false);
                slots.Add(slot);
            }
            // Items must be filled before the root is activated, since Inventory's Awake walks
            // Items to forward each slot's OnUseItem.
            view.Inventory = inventoryGo.AddComponent<Inventory>();
            view.Inventory.Items = slots.ToArray();

            // Item animations; each clip's event ends it.
            view.UseOil = Make<UseOil>("UseOil", 1, -2.5f, active: false);
            Clips(view.UseOil.gameObject, ("UseOil", 1f, nameof(UseOil.OnAnimationComplete)));
            view.UseMagnet = Make<UseMagnet>("UseMagnet", 1, -2.5f, active: false);
            Clips(view.UseMagnet.gameObject, ("UseMagnet", 1f, nameof(UseMagnet.OnAnimationComplete)));
            view.UseWater = Make<UseWater>("UseWater", -5, 0, active: false);
            Clips(view.UseWater.gameObject, ("UseWater", 1f, nameof(UseWater.OnAnimationComplete)));
            view.Vines = Make<Vines>("Vines", -5, -1);
            // The Animator returned by Clips is kept on Vines; Grow calls
            // OnGrowAnimationCompleteEvent after 1.5 seconds.
            view.Vines.Animator = Clips(view.Vines.gameObject, ("Idle", 0f, null), ("Grow", 1.5f, nameof(Vines.OnGrowAnimationCompleteEvent)));
            view.UseBanner = Make("UseBanner", -4, -1.5f, active: false).transform;

            // The robot, its arm and its thruster.
            view.RobotArm = Make("RobotArm", -7, 1, clickable: true);
            view.DieRobot = Make("DeadRobot", -2, 0.5f);
            // The dead and the working robot share a position, with the working one and its
            // thruster child hidden.
            view.NormalRobot = Make("Robot", -2, 0.5f, active: false);
            view.RobotThruster = Make("RobotThruster", 0, -0.8f, view.NormalRobot.transform, false);
            view.BrokenThruster = Make("BrokenThruster", -4, -1.5f, clickable: true);
            view.NormalThruster = Make("Thruster", -4, -1.5f, active: false, clickable: true);
            view.RobotBubble = Make("RobotBubble", -1, 2, active: false);
            view.RobotFlyPoint = Make("RobotFlyPoint", -2, 7).transform;

            // Lights and the electric box with its wiring panel.
            view.LightOff = Make("LightOff", 0, 4.5f);
            view.LightOn = Make("LightOn", 0, 4.5f, active: false);
            view.CodeShadow = Make("CodeShadow", 0, 3.5f, active: false);
            // The label is a child of the hidden CodeShadow, so its text shows only once
            // CodeShadow is activated.
            Text(view.CodeShadow, "6810");
            view.Ebox = Make<Ebox>("Ebox", 4.5f, 3.5f, clickable: true);
            view.Ebox.Close = Make("EboxClosed", 0, 0, view.Ebox.transform);
            view.Ebox.Open = Make("EboxOpen", 0, 0, view.Ebox.transform, false);
            view.Ebox.enabled = false;

            // The panel starts hidden; z -1 puts it nearer the camera than the scene at z 0.
            var electricGo = Make("Electric", 0, 0, active: false);
            electricGo.transform.localPosition = new Vector3(0, 0, -1);
            var electric = electricGo.AddComponent<Electric>();
            // Input buttons stand at x -6 on the panel; their collider is enlarged from 1 x 1 to 3
            // x 3.
            InputBtn Button(string name, float y)
            {
                var btn = Make<InputBtn>(name, -6, y, electricGo.transform, clickable: true);
                btn.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
                (btn.Red, btn.Green) = RedGreen(btn.gameObject);
                return btn;
            }
            // Light is written in full because UnityEngine, imported above, also has a type named
            // Light. Lamps stand at x 6 and get no collider.
            GamePlay.Level.Level01.Electric.Light Lamp(string name, float y)
            {
                var lamp = Make<GamePlay.Level.Level01.Electric.Light>(name, 6, y, electricGo.transform);
                (lamp.Red, lamp.Green) = RedGreen(lamp.gameObject);
                return lamp;
            }
            electric.InputBtn1 = Button("InputBtn1", 3);
            electric.InputBtn2 = Button("InputBtn2", -3);
            electric.Light1 = Lamp("Light1", 4);
            electric.Light2 = Lamp("Light2", 0);
            electric.Light3 = Lamp("Light3", -4);
            // The gate sits in the panel's middle with a 3 x 3 collider, its And look shown and
            // its Or look hidden.
            electric.ElectricElement1 = Make<ElectricElement>("Gate", 0, 0, electricGo.transform, clickable: true);
            electric.ElectricElement1.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
            electric.ElectricElement1.And = Make("GateAnd", 0, 0, electric.ElectricElement1.transform);
            electric.ElectricElement1.Or = Make("GateOr", 0, 0, electric.ElectricElement1.transform, false);
            view.Electric = electric;

            // The cabinet: four lock wheels, and the banner inside its open side.
            var cabinetGo = Make("Cabinet", 2, 1.5f);
            var cabinet = cabinetGo.AddComponent<Cabinet>();
            cabinet.Close = Make("CabinetClosed", 0, 0, cabinetGo.transform);
            cabinet.Open = Make("CabinetOpen", 0, 0, cabinetGo.transform, false);
            // Made under the open side, so the banner stays hidden until the cabinet's open look
            // is activated.
            view.Banner = Make("Banner", 0, 0, cabinet.Open.transform, clickable: true);
            var digits = new CabinetLockNumber[4];
            // Digit i sits at x = -0.9 + 0.6 i, giving -0.9, -0.3, 0.3 and 0.9, centred on the
            // cabinet; their 0.5 colliders at 0.6 spacing leave gaps between them. Each label
            // starts empty.
            for (int i = 0; i < 4; i++)
            {
                digits[i] = Make<CabinetLockNumber>("Digit" + (i + 1), -0.9f + i * 0.6f, 1.2f, cabinetGo.transform, clickable: true);
                digits[i].GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
                digits[i].text = Text(digits[i].gameObject, "");
            }
            (cabinet.Password1, cabinet.Password2, cabinet.Password3, cabinet.Password4) = (digits[0], digits[1], digits[2], digits[3]);
            view.Cabinet = cabinet;
            view.ClosedCabinet = cabinet.Close;
            view.OpenedCabinet = cabinet.Open;

            // Every component under root wakes here, with all its references already set.
            root.gameObject.SetActive(true);
        }
    }
}
