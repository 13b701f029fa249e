/*
 * Waits for a mouse release over the trash can's back. Every frame it checks for a left-button
 * release and raycasts in 2D from the cursor's world position. If the hit object is TrashBack, it
 * sets TrashRoot to 0.8 scale and pulses it, completing the step when the pulse ends. hasClicked
 * lets only one hit start the pulse.
 */
using DG.Tweening;
using GamePlay.Level.Level01;
using UnityEngine;

namespace GamePlay.FLowStates.Level01
{
    public class Step03 : StepBase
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
            // OnUpdate may run before OnBegin has found the view; this guard skips those frames.
            if (view == null)
            {
                return;
            }
            var inputButnUp = Input.GetMouseButtonUp(0);
            
            if(!hasClicked)
            {
                if (inputButnUp)
                {
                    var hit = Physics2D.Raycast(view.MainCamera.ScreenToWorldPoint(Input.mousePosition),
                        view.MainCamera.transform.forward);

                    if (hit.collider != null)
                    {
                        if (hit.transform.gameObject == view.TrashBack)
                        {
                            // Four yoyo loops of 0.1 seconds go 0.8→0.85→0.8→0.85→0.8. The pulse
                            // lasts 0.4 seconds and ends back at 0.8 before CompleteStep runs.
                            view.TrashRoot.transform.localScale = Vector3.one * 0.8f;

                            view.TrashRoot.transform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 0.1f)
                                .SetLoops(4, LoopType.Yoyo)
                                .SetLink(view.gameObject)
                                .OnComplete(() => { CompleteStep(); })
                                ;

                            // Set right after the tween starts, so later releases during the pulse
                            // cannot start a second tween or a second completion.
                            hasClicked = true;
                        }
                    }
                }
            }
        }
    }

}
