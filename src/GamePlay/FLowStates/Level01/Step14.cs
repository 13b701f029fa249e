/*
 * A level step that completes when a mouse release hits the normal thruster, which is then hidden
 * and replaced by the robot thruster.
 */
using GamePlay.Level.Level01;
using UnityEngine;

namespace GamePlay.FLowStates.Level01
{
    public class Step14 : StepBase
    {
        private Level01View view;

        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();
        }

        protected override void OnEnd()
        {
            
        }

        protected override void OnUpdate()
        {
            // Updates do nothing until OnBegin has set the view.
            if (view == null) return;
            
            if (Input.GetMouseButtonUp(0))
            {
                var hit2D = Physics2D.Raycast(view.MainCamera.ScreenToWorldPoint(Input.mousePosition), view.MainCamera.transform.forward);
                if (hit2D.collider != null && hit2D.transform.gameObject == view.NormalThruster)
                {
                    // Deactivating the thruster also takes its collider out of raycasts, so later
                    // releases cannot complete the step again.
                    view.NormalThruster.SetActive(false);
                    view.RobotThruster.SetActive(true);
                    CompleteStep();
                }
            }
        }
    }
}
