/*
 * Sets up the mouse and the shelf, then completes at once. The mouse walks to MouseMovPoint and,
 * on arrival, patrols between the first two patrol points. A shelf pickup claims the next empty
 * inventory slot and flies the item there. The handlers set here stay active after the step ends.
 */
using GamePlay.Level;
using GamePlay.Level.Level01;
using UnityEngine;

namespace GamePlay.FLowStates.Level01
{
    public class Step05 : StepBase
    {
        Level01View view;

        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();
            
            view.Mouse.MoveTo(view.MouseMovPoint.position, () =>
            {
                // Patrol begins only after the move finishes. MousePatrolPoints needs at least two
                // entries.
                view.Mouse.Patrol(view.MousePatrolPoints[0].position, view.MousePatrolPoints[1].position);
            });

            view.Shelf.OnItemPickup = (itemType) =>
            {
                var item = view.Inventory.FindNextEmptyItem();

                // With a full inventory the pickup is dropped. No item is assigned and nothing
                // flies.
                if (item == null)
                {
                    return;
                }
                
                // The slot's item type is set before the flight, but ShowItem runs only when the
                // flight ends.
                item.SetItem(itemType);
                            
                view.Shelf.FlyItemTo(itemType, item.transform.position , () =>
                {
                    item.ShowItem();
                });
            };
            
            view.Shelf.enabled = true;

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
