/*
 * Using the Magnet item plays the UseMagnet animation. When it ends, the battery appears. If the
 * inventory has a free slot, the mouse shuts down, the slot is set to Bettery, and the battery
 * moves into the slot over 0.5 seconds. Then the battery object hides, the slot shows its item,
 * and the step completes.
 */
using DG.Tweening;
using GamePlay.Level;
using GamePlay.Level.Level01;
using UnityEngine;
namespace GamePlay.FLowStates.Level01
{
    public class Step07 : StepBase
    {
        Level01View view;
        private bool isMagnetUsed = false;
        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();

            // Replaces the OnUseItem handler left by the oil step. Only Magnet reacts.
            view.Inventory.OnUseItem = (itemType) =>
            {
                if (itemType == ItemType.Magnet)
                {
                    view.UseMagnet.OnUseMagnetAnimationComplete = () =>
                    {
                        view.Battery.SetActive(true);
                        isMagnetUsed = true;
                        var inventoryEmptyItem = view.Inventory.FindNextEmptyItem();

                        // With no free slot the battery stays visible, the mouse is not shut down,
                        // and the step never completes.
                        if (inventoryEmptyItem == null)
                        {
                            return;
                        }

                        view.Mouse.ShutDown();
                        
                        inventoryEmptyItem.SetItem(ItemType.Bettery);
                        
                        // DOMove targets the slot's world position. The slot is set before the
                        // move but shown only after it.
                        view.Battery.transform.DOMove(inventoryEmptyItem.transform.position, 0.5f)
                            .OnComplete(() =>
                            {
                                view.Battery.SetActive(false);
                                inventoryEmptyItem.ShowItem();

                                CompleteStep();
                            });
                    };
                    view.UseMagnet.gameObject.SetActive(true);
                }
            };
        }

        protected override void OnEnd()
        {
        }

        protected override void OnUpdate()
        {
            
        }
    }

}
