/*
 * Grow sets the animator's Grow flag, and OnGrowAnimationCompleteEvent passes completion on to
 * OnGrowComplete when a callback is set.
 */
using System;
using UnityEngine;

namespace GamePlay.FLowStates.Level01
{
    public class Vines : MonoBehaviour
    {
        public Animator Animator;
        public Action OnGrowComplete;

        public void Grow()
        {
            Animator.SetBool("Grow", true);
        }

        public void OnGrowAnimationCompleteEvent()
        {
            OnGrowComplete?.Invoke();
        }
    }
}
