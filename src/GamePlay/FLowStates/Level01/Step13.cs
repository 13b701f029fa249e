/*
 * A level step that only reacts to inventory use: OnBegin replaces the inventory's OnUseItem
 * handler, and using the banner shows a swinging banner whose finish swaps the broken thruster for
 * the normal one and completes the step; other item types do nothing.
 */
using CommonFramework.Runtime;
using DG.Tweening;
using GamePlay.Level;
using GamePlay.Level.Level01;
using Runtime.Common.Extensions;
using UnityEngine;

namespace GamePlay.FLowStates.Level01
{
    public class Step13 : StepBase
    {
        private Level01View view;

        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();
            view.Inventory.OnUseItem = (itemType) =>
            {
                if (itemType == ItemType.Banner)
                {
                    view.UseBanner.gameObject.SetActive(true);
                    view.UseBanner.SetEulerAngleZ(-10);
                    // Starting at -10 degrees, four 0.15 second yoyo loops swing to +10 and back
                    // twice, 0.6 seconds in all.
                    view.UseBanner.DOLocalRotate(new Vector3(0, 0, 10), 0.15f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
                    {
                        view.UseBanner.gameObject.SetActive(false);
                        view.BrokenThruster.SetActive(false);
                        view.NormalThruster.SetActive(true);
                        CompleteStep();
                    });
                }
            };
        }

        protected override void OnEnd()
        {
            
        }

        protected override void OnUpdate()
        {
            
        }
    }
}
