/*
 * A level step that shows a wobbling dialog bubble and waits for water to be used from the
 * inventory; that use hides the dialog and runs a chain of callbacks, where the end of the
 * watering animation starts the vines growing and the end of the growth completes the step.
 */
using CommonFramework.Runtime;
using DG.Tweening;
using GamePlay.Level;
using GamePlay.Level.Level01;
using Runtime.Common.Extensions;
using UnityEngine;

namespace GamePlay.FLowStates.Level01
{
    public class Step15 : StepBase
    {
        private Level01View view;
        
        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();
            
            //open dialog box
            view.DialogBox.gameObject.SetActive(true);
            view.DialogBubble.gameObject.SetActive(true);
            view.DialogBubble.SetAlpha(0);
            // SetLink ties each tween to the view's GameObject, so DOTween kills them if that
            // object is destroyed.
            view.DialogBubble.DOFade(1, 0.1f).SetEase(Ease.Linear).SetLink(view.gameObject);
            
            //make flying effects
            view.DialogBubble.transform.SetEulerAngleZ(-10);
            Sequence sequence = DOTween.Sequence().SetLink(view.gameObject);
            Tween tween1 = view.DialogBubble.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.1f).SetLoops(2, LoopType.Yoyo).SetLink(view.gameObject);
            
            // Each cycle rotates from -10 to +10 degrees and back in 0.2 seconds, then waits 0.5
            // seconds; a loop count of -1 repeats it without end.
            sequence.Append(tween1).AppendInterval(0.5f).SetLoops(-1, LoopType.Restart);
            
            view.Inventory.OnUseItem = (itemType) =>
            {
                if (itemType == ItemType.Water)
                {
                    view.DialogBox.gameObject.SetActive(false);
                    // Each callback is assigned before UseWater is activated or Grow is called, so
                    // it is already in place when that animation reports completion.
                    view.UseWater.OnUseWaterAnimationComplete = () =>
                    {
                        view.UseWater.gameObject.SetActive(false);
                        view.Vines.OnGrowComplete = () =>
                        {
                            CompleteStep();
                        };
                        view.Vines.Grow();
                    };
                    view.UseWater.gameObject.SetActive(true);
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
