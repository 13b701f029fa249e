/*
 * Runs the electric-box puzzle. Clicking the enabled Ebox shows the Electric panel and disables
 * the box. When the puzzle passes, the lights switch on, the code shadow appears, the background
 * turns white, and the step starts waiting. The next mouse press hides the panel and completes the
 * step.
 */
using GamePlay.Level;
using GamePlay.Level.Level01;
using UnityEngine;
namespace GamePlay.FLowStates.Level01
{
    public class Step11 : StepBase
    {
        Level01View view;
        private bool isElectricPassed = false;
        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();

            isElectricPassed = false;
            view.Ebox.OnOpenClick = () =>
            {
                view.Electric.Show();
                // The open handler disables the Ebox component it belongs to.
                view.Ebox.enabled = false;
            };
            
            view.Electric.OnPass = () =>
            {
                view.LightOff.SetActive(false);
                view.LightOn.SetActive(true);
                view.CodeShadow.SetActive(true);
                view.Bg.color = Color.white;
                isElectricPassed = true;
            };
            
            // Handlers are wired before the box is enabled, so the first click already has them.
            view.Ebox.enabled = true;
        }

        protected override void OnEnd()
        {
        }

        protected override void OnUpdate()
        {
            if (!isElectricPassed)
            {
                return;
            }
            
            // GetMouseButtonDown is true only on the frame of the press. Before the pass, presses
            // are ignored.
            if(Input.GetMouseButtonDown(0))
            {
                // Hide animates for 0.5 seconds; CompleteStep does not wait for it.
                view.Electric.Hide();
                CompleteStep();
            }
        }
    }

}
