/*
 * Waits for a tap on the robot arm. A mouse release that raycasts onto RobotArm raises the arm's
 * sorting order and moves it onto the dead robot over 0.5 seconds. The dead robot is then swapped
 * for the normal one and the arm is hidden. The dialog arm fades out over 0.1 seconds, and the
 * step completes when that fade ends.
 */
using DG.Tweening;
using GamePlay.Level.Level01;
using UnityEngine;
namespace GamePlay.FLowStates.Level01
{
    public class Step08 : StepBase
    {
        Level01View view;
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
            // Skips frames before OnBegin has set the view.
            if (view == null)
            {
                return;
            }
            // hasClicked keeps a tap on the arm during the 0.5-second move from starting another
            // move, which would complete the step again.
            var inputButnUp = Input.GetMouseButtonUp(0);

            if (!hasClicked && inputButnUp)
            {
                var hit = Physics2D.Raycast(view.MainCamera.ScreenToWorldPoint(Input.mousePosition),
                    view.MainCamera.transform.forward);

                if (hit.collider != null)
                {
                    // A release over any other collider is ignored, and the step keeps waiting.
                    if (hit.transform.gameObject == view.RobotArm)
                    {
                        hasClicked = true;
                        // A sorting order of 999 draws the arm above other sprites sharing its
                        // layer while it moves over the robot.
                        view.RobotArm.GetComponent<SpriteRenderer>().sortingOrder = 999;
                        // DOMove moves in world space, so the arm lands on DieRobot's position
                        // whatever their parents are.
                        view.RobotArm.transform.DOMove(view.DieRobot.transform.position, 0.5f)
                            .OnComplete(() =>
                            {
                                // The robot swap and hiding the arm happen at the moment of
                                // arrival, before the fade starts.
                                view.DieRobot.SetActive(false);
                                view.NormalRobot.SetActive(true);
                                view.RobotArm.SetActive(false);

                                // Completion is chained to the end of this fade, about 0.6 seconds
                                // after the tap.
                                view.DialogArm.DOFade(0, 0.1f)
                                    .SetEase(Ease.Linear)
                                    .SetLink(view.gameObject)
                                    .OnComplete(() =>
                                    {
                                        CompleteStep();
                                    })
                                ;
                            });
                    }
                }
            }
        }
    }

}
