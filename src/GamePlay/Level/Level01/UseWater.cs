/*
 * Hides its own object when its animation ends, then raises OnUseWaterAnimationComplete so a
 * listener can continue.
 */
using System;
using UnityEngine;

namespace GamePlay.Level.Level01
{
    public class UseWater : MonoBehaviour
    {
        public Action OnUseWaterAnimationComplete;
        
        /// <summary>
        /// 动画事件调用
        /// </summary>
        public void OnAnimationComplete()
        {
            this.gameObject.SetActive(false);
            OnUseWaterAnimationComplete?.Invoke();
        }
    }
}
