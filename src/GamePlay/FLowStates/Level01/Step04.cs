/*
 * Uses the same trash-can tap as the step before. It finds Level01View, then polls each frame for
 * a left-button release. It raycasts in 2D from the cursor's world point and, on a hit on
 * TrashBack, pulses TrashRoot's scale. The step completes when the pulse ends, and the hasClicked
 * flag makes the first valid hit the only one acted on.
 */
using DG.Tweening;
using GamePlay.Level.Level01;
using UnityEngine;
namespace GamePlay.FLowStates.Level01
{
    public class Step04 : StepBase
    {
        private Level01View view;
        private bool hasClicked = false;
        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();
        }

        protected override void OnEnd()
        {
        }

        protected override void OnUpdate()
        {
            if (view == null)
            {
                return;
            }

            // GetMouseButtonUp is true only on the frame the button is released, so a held button
            // does nothing.
            var inputButnUp = Input.GetMouseButtonUp(0);
            
            if(!hasClicked)
            {
                if (inputButnUp)
                {
                    var hit = Physics2D.Raycast(view.MainCamera.ScreenToWorldPoint(Input.mousePosition),
                        view.MainCamera.transform.forward);

                    if (hit.collider != null)
                    {
                        // A release over any other collider is ignored, and the step keeps
                        // waiting.
                        if (hit.transform.gameObject == view.TrashBack)
                        {
                            view.TrashRoot.transform.localScale = Vector3.one * 0.8f;

                            // Four 0.1-second yoyo loops between 0.8 and 0.85 scale take 0.4
                            // seconds in all and end at 0.8.
                            view.TrashRoot.transform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 0.1f)
                                .SetLoops(4, LoopType.Yoyo)
                                .SetLink(view.gameObject)
                                .OnComplete(() => { CompleteStep(); })
                                ;

                            hasClicked = true;
                        }
                    }
                }
            }
        }
    }
}
