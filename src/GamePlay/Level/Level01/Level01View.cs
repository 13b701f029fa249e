/*
 * Holds serialized references to the level's scene objects and settings in one component, grouped
 * by the mechanism they belong to. It has no logic of its own and only exposes public fields.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GamePlay.Level.Level01
{
    public class Level01View : MonoBehaviour
    {
        public Camera MainCamera;
        public UnityEngine.Rendering.Volume GlobalVolume;
        
        // 对话框
        public SpriteRenderer DialogBox;
        public SpriteRenderer DialogArm;
        /// <summary>
        /// Plain serialized text; nothing in this class reads or displays it.
        /// </summary>
        public string DialogTextContent;
        
        // 垃圾山
        public GameObject TrashBack;
        public Transform TrashRoot;

        // 老鼠
        public Mouse Mouse;
        public Transform MouseMovPoint;
        public Transform[] MousePatrolPoints;

        // 机关2-1
        public Shelf Shelf;
        
        // 物品栏
        public Inventory Inventory;

        // 机关2-2
        public UseOil UseOil;
        public GameObject Oil;
        
        // 机关2-3
        public UseMagnet UseMagnet;

        // 机关2-4
        public GameObject Battery;
        public GameObject RobotArm;
        public GameObject DieRobot;
        public GameObject NormalRobot;
        public SpriteRenderer DialogThruster;
        public SpriteRenderer DialogSpanner;
        public SpriteRenderer DialogBubble;
        public GameObject BrokenThruster;
        public GameObject NormalThruster;
        public GameObject RobotThruster;

        // 机关2-5
        public GameObject ClosedCabinet;
        public GameObject OpenedCabinet;
        
        // 机关2-6
        public GameObject Banner;
        /// <summary>
        /// Ebox raises OnOpenClick only from its second click on, once it is already open.
        /// </summary>
        public Ebox Ebox;
        public Electric.Electric Electric;
        public GameObject LightOff;
        public GameObject LightOn;
        public GameObject CodeShadow;

        // 机关2-7
        public SpriteRenderer Bg;
        public Cabinet Cabinet;

        // 机关2-8
        public Transform UseBanner;
        /// <summary>
        /// UseOil, UseMagnet and UseWater each hide their own object before they raise their
        /// completion callback.
        /// </summary>
        public UseWater UseWater;
        public FLowStates.Level01.Vines Vines;
        
        public GameObject RobotBubble;
        public Transform RobotFlyPoint;

        public AudioSource AudioSource;
    }
}
