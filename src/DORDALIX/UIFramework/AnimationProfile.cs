/*
 * Drives an Animator from the GraphicProfile state callbacks. Each state first clears the
 * parameter set by the previous state, then sets its own: Normal as a bool, Hover and Pressed as
 * triggers. curValidID remembers the last one set.
 */
using UnityEngine;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// 动画切换
    /// </summary>
    public class AnimationProfile : GraphicProfile
    {
        /// <summary>
        /// Hashes are computed once from the parameter names below, and those names must match the
        /// Animator controller's parameters.
        /// </summary>
        public static readonly int NormalBoolID = Animator.StringToHash(NormalBool);
        public static readonly int HoverBoolID = Animator.StringToHash(HoverBool);
        public static readonly int PressedBoolID = Animator.StringToHash(PressedBool);
        public const string NormalBool = "Normal";
        public const string HoverBool = "Hover";
        public const string PressedBool = "Pressed";

        Animator animator;
        /// <summary>
        /// -1 means no parameter has been set yet, so the first callback skips the reset.
        /// </summary>
        int curValidID = -1;

        protected override void Awake()
        {
            base.Awake();
            // May be null, in which case every state callback does nothing.
            animator = GetComponent<Animator>();
        }

        public override void OnNormal()
        {
            if(animator != null)
            {
                if(curValidID != -1)
                    animator.SetBool(curValidID, false);
                animator.SetBool(NormalBoolID, true);
                curValidID = NormalBoolID;
            }
        }
        public override void OnHover()
        {
            if (animator != null)
            {
                if (curValidID != -1)
                    animator.SetBool(curValidID, false);
                animator.SetTrigger(HoverBoolID);
                curValidID = HoverBoolID;
            }
        }
        public override void OnPressed()
        {
            if (animator != null)
            {
                if (curValidID != -1)
                    animator.SetBool(curValidID, false);
                animator.SetTrigger(PressedBoolID);
                curValidID = PressedBoolID;
            }
        }
    }
}
