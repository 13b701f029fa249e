/*
 * A level step that waits for a tap on the banner: when it begins it enables the cabinet's
 * password input, and on each mouse release it raycasts at the pointer; a hit on the banner with a
 * free inventory slot fills that slot, hides the dialog box and its children, flies the banner
 * there in 0.5 seconds, then shows the item and completes the step.
 */
using GamePlay.Level.Level01;
using UnityEngine;
using CommonFramework.Runtime;
using DG.Tweening;
using GamePlay.Level;

namespace GamePlay.FLowStates.Level01
{
    public class Step12 : StepBase
    {
        private Level01View view;
        private bool hasClicked = false;

        protected override void OnBegin()
        {
            view = GameObject.Find("LevelView").GetComponent<Level01View>();
            
            view.Cabinet.EnablePasswordInput();
        }

        protected override void OnEnd()
        {
            
        }

        protected override void OnUpdate()
        {
            if (!hasClicked && Input.GetMouseButtonUp(0))
            {
                // Both vectors become Vector2, dropping z, so the ray starts at the pointer's x
                // and y in world space.
                var hit2D = Physics2D.Raycast(view.MainCamera.ScreenToWorldPoint(Input.mousePosition), view.MainCamera.transform.forward);
                if (hit2D.collider != null && hit2D.transform.gameObject == view.Banner)
                {
                    // With no empty slot the tap is ignored and hasClicked stays false, so the
                    // banner can be tapped again.
                    var emptyItem = view.Inventory.FindNextEmptyItem();
                    if (emptyItem != null)
                    {
                        // A repeat tap while the banner flies must not claim another slot.
                        hasClicked = true;
                        emptyItem.SetItem(ItemType.Banner);
                        view.DialogBox.gameObject.SetActive(false);
                        foreach (Transform child in view.DialogBox.transform)
                        {
                            child.gameObject.SetActive(false);
                        }
                        view.Banner.transform.DOMove(emptyItem.transform.position, 0.5f).OnComplete(() =>
                        {
                            view.Banner.SetActive(false);
                            emptyItem.ShowItem();
                            CompleteStep();
                        });
                    }
                }
            }
        }
    }
}
