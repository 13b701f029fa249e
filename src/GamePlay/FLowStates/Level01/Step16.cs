/*
 * A level step that plays the ending: the robot shows its bubble and flies to a fly point over 3
 * seconds, then the global volume's color filter fades from white to black over 3 seconds, audio
 * is muted and the step completes.
 */
using DG.Tweening;
using GamePlay.Level.Level01;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace GamePlay.FLowStates.Level01
{
    public class Step16 : StepBase
    {
        private Level01View view;

        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();

            view.RobotBubble.SetActive(true);
            view.NormalRobot.transform.DOMove(view.RobotFlyPoint.position, 3f).OnComplete(() =>
            {
                // If the volume profile has no ColorAdjustments override, the fade and muting are
                // skipped and the step completes right after the flight.
                if (view.GlobalVolume.profile.TryGet(out ColorAdjustments colorAdjustments))
                {
                    colorAdjustments.colorFilter.value = Color.white;
                    DOTween.To(() => colorAdjustments.colorFilter.value, x => colorAdjustments.colorFilter.value = x,
                        Color.black, 3f).SetEase(Ease.Linear).SetLink(view.GlobalVolume.gameObject).OnComplete(() =>
                    {
                        view.AudioSource.volume = 0;
                        CompleteStep();
                    });
                }
                else
                {
                    CompleteStep();
                }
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
