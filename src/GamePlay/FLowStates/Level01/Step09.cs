/*
 * Shows the thruster dialog and waits for a tap on the broken thruster. OnBegin activates
 * DialogThruster, fades it in from transparent over 0.1 seconds, and starts an endless wobble.
 * OnUpdate raycasts in 2D from the cursor on each left-button release. A hit on BrokenThruster
 * fades the dialog out over 0.1 seconds, and the step completes when that fade ends.
 */
using DG.Tweening;
using GamePlay.Level.Level01;
using Runtime.Common.Extensions;
using UnityEngine;
namespace GamePlay.FLowStates.Level01
{
    public class Step09 : StepBase
    {
        Level01View view;
        private bool hasClicked = false;

        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();
            view.DialogThruster.gameObject.SetActive(true);
            // Alpha is forced to 0 so the fade always runs from 0 to 1, even if the dialog was
            // left visible.
            view.DialogThruster.SetAlpha(0);

            view.DialogThruster.DOFade(1, 0.1f)
                .SetEase(Ease.Linear)
                .SetLink(view.gameObject);
            
            // The rotation starts at -10 degrees. The yoyo then goes to +10 and back in two
            // 0.1-second legs.
            view.DialogThruster.transform.SetEulerAngleZ(-10);
             
            var seqThruster = DOTween.Sequence().SetLink(view.gameObject);
            var thrusterTween = view.DialogThruster.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.1f)
                    .SetLoops(2, LoopType.Yoyo)
                    .SetLink(view.gameObject)
                ;
            // Each cycle is 0.2 seconds of wobble plus 0.5 seconds of pause, repeated forever
            // (-1). The tap does not stop it.
            seqThruster.Append(thrusterTween)
                .AppendInterval(0.5f)
                .SetLoops(-1, LoopType.Restart);
        }

        protected override void OnEnd()
        {
        }

        protected override void OnUpdate()
        {
            // Frames before OnBegin has set the view are skipped.
            if (view == null)
            {
                return;
            }
            var inputButnUp = Input.GetMouseButtonUp(0);

            // Both the flag and a release on this frame are needed before the raycast runs.
            if (!hasClicked && inputButnUp)
            {
                var hit = Physics2D.Raycast(view.MainCamera.ScreenToWorldPoint(Input.mousePosition),
                    view.MainCamera.transform.forward);

                if (hit.collider != null)
                {
                    // hasClicked keeps a repeat tap during the 0.1-second fade from adding
                    // another completion.
                    if (hit.transform.gameObject == view.BrokenThruster)
                    {
                        hasClicked = true;
                        // The fade-out starts from the current alpha, so a tap during the fade-in
                        // still ends at 0.
                        view.DialogThruster.DOFade(0, 0.1f)
                            .SetEase(Ease.Linear)
                            .SetLink(view.gameObject)
                            .OnComplete(() =>
                            {
                                CompleteStep();
                            })
                        ;
                    }
                }
            }
        }
    }
}
