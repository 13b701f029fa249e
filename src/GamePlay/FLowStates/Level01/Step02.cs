/*
 * Fades the level in and shows the first dialog. It looks up the scene's Level01View and builds
 * one DOTween sequence: a 1.5-second vignette fade from 1 to 0, if the volume profile has a
 * vignette, then the dialog box and dialog arm fading in together over 0.5 seconds. A separate
 * endless wobble starts on the arm. The step completes only when the main sequence ends.
 */
using DG.Tweening;
using GamePlay.Level.Level01;
using Runtime.Common.Extensions;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace GamePlay.FLowStates.Level01
{
    public class Step02 : StepBase
    {
         private Level01View view;

         protected override void OnBegin()
         {
             view = GameObject.Find("LevelView").GetComponent<Level01View>();


             // SetLink ties the sequence's lifetime to the view's GameObject, so DOTween kills it
             // if that object is destroyed.
             var seqAll = DOTween.Sequence().SetLink(view.gameObject);
             // With no vignette in the profile, nothing is appended here and the sequence starts
             // with the dialog fade, taking 0.5 seconds instead of 2.
             if (view.GlobalVolume.profile.TryGet(out Vignette vignette))
             {
                 vignette.intensity.value = 1;

                 var vigAni = DOTween.To(() => vignette.intensity.value, (x) => vignette.intensity.value = x, 0f, 1.5f)
                     .SetEase(Ease.Linear)
                     .SetLink(view.GlobalVolume.gameObject);

                 seqAll.Append(vigAni);
             }
             // 对话框显示
             view.DialogBox.SetAlpha(0);
             var dialogBoxFade = view.DialogBox.DOFade(1, 0.5f)
                 .SetEase(Ease.Linear)
                 .SetLink(view.gameObject);
             
             seqAll
                 .Append(dialogBoxFade);

             view.DialogArm.SetAlpha(0);
             var dialogArmFade = view.DialogArm.DOFade(1, 0.5f)
                 .SetEase(Ease.Linear)
                 .SetLink(view.gameObject);

             // Join runs the arm fade at the same time as the box fade instead of after it.
             seqAll
                 .Join(dialogArmFade);

             // Starting at -10 degrees, the yoyo below swings the arm to +10 and back: two
             // 0.1-second legs, then a 0.5-second pause, repeating forever.
             view.DialogArm.transform.SetEulerAngleZ(-10);
             
             var seqArm = DOTween.Sequence().SetLink(view.gameObject);
             var armTween = view.DialogArm.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.1f)
                     .SetLoops(2, LoopType.Yoyo)
                     .SetLink(view.gameObject)
                 ;
             // This sequence is separate from seqAll, so it never delays the completion callback.
             seqArm.Append(armTween)
                 .AppendInterval(0.5f)
                 .SetLoops(-1, LoopType.Restart);
             
             seqAll.AppendCallback(() =>
             {
                 CompleteStep();
             });
         }

         protected override void OnEnd()
        {
        }

        protected override void OnUpdate()
        {
        }
    }

}
