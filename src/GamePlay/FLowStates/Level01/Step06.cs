/*
 * Waits for the player to use oil and for the mouse to reach it. Using the Oil item starts the
 * UseOil animation, and when that ends the oil appears and isOilUsed is set. From then on, each
 * frame compares the mouse's x with the oil's. Within 0.1 units, the patrol stops and the step
 * completes.
 */
using GamePlay.Level;
using GamePlay.Level.Level01;
using UnityEngine;
namespace GamePlay.FLowStates.Level01
{
    public class Step06 : StepBase
    {
        Level01View view;
        private bool isOilUsed = false;
        protected override void OnBegin()
        {
            // Reset here so a reused step waits for a fresh oil use.
            isOilUsed = false;
            view = GameObject.Find("LevelView").GetComponent<Level01View>();

            // The assignment replaces any handler set before it on OnUseItem. Item types other
            // than Oil do nothing.
            view.Inventory.OnUseItem = (itemType) =>
            {
                if (itemType == ItemType.Oil)
                {
                    view.UseOil.OnUseOilAnimationComplete = () =>
                    {
                        view.Oil.SetActive(true);
                        isOilUsed = true;
                    };
                    view.UseOil.gameObject.SetActive(true);
                }
            };
            
        }

        protected override void OnEnd()
        {
        }

        protected override void OnUpdate()
        {
            if (!isOilUsed)
            {
                return;
            }
            
            // Example: mouse at x 2.95 and oil at x 3.0 gives 0.05, under 0.1, so the step
            // completes. Only x is compared.
            if (Mathf.Abs(view.Mouse.transform.position.x - view.Oil.transform.position.x) < 0.1f)
            {
                view.Mouse.StopPatrol();
                CompleteStep();
            }
        }
    }

}
