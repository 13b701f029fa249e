/*
 * Shows the spanner dialog and then completes straight away. It activates DialogSpanner, fades it
 * in from alpha 0 over 0.1 seconds, and starts the same endless wobble as the other dialogs. That
 * is a swing from -10 to +10 degrees and back, then a 0.5-second pause.
 */
using DG.Tweening;
using GamePlay.Level.Level01;
using Runtime.Common.Extensions;
using UnityEngine;

namespace GamePlay.FLowStates.Level01
{
    public class Step10 : StepBase
    {
        Level01View view;
        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();
            view.DialogSpanner.gameObject.SetActive(true);
            view.DialogSpanner.SetAlpha(0);

            view.DialogSpanner.DOFade(1, 0.1f)
                .SetEase(Ease.Linear)
                .SetLink(view.gameObject);
            
            view.DialogSpanner.transform.SetEulerAngleZ(-10);
             
            var seqSpanner = DOTween.Sequence().SetLink(view.gameObject);
            var spannerTween = view.DialogSpanner.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.1f)
                    .SetLoops(2, LoopType.Yoyo)
                    .SetLink(view.gameObject)
                ;
            seqSpanner.Append(spannerTween)
                .AppendInterval(0.5f)
                .SetLoops(-1, LoopType.Restart);
            // Called in OnBegin, so the step ends before the fade finishes. The wobble and fade go
            // on during the next step.
            CompleteStep();
        }

        protected override void OnEnd()
        {
        }

        protected override void OnUpdate()
        {
            
        }
    }
}
