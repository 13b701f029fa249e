/*
 * Lets the player take the four items from a shelf by clicking them, raising OnItemPickup once per
 * item, and later moves a taken item to a target before hiding it. Clicks are checked in Update
 * instead of through pointer events. The ownedItems list records which items are still on the
 * shelf, and each branch removes its item, so repeat clicks do nothing.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace GamePlay.Level.Level01
{
    public class Shelf : MonoBehaviour
    {
        public GameObject BoxOpen;
        public GameObject BoxClose;

        public GameObject Water;
        public GameObject Oil;
        public GameObject Wire;
        public GameObject Magnet;

        public Camera MainCamera;

        /// <summary>
        /// Maps each shelf item to its object for FlyItemTo, which accepts only these four types.
        /// </summary>
        private Dictionary<ItemType, GameObject> ownedItemDict = new Dictionary<ItemType, GameObject>();
        private List<ItemType> ownedItems = new List<ItemType>()
        {
            ItemType.Water, ItemType.Oil, ItemType.Wire, ItemType.Magnet
        };

        public Action<ItemType> OnItemPickup;

        private void Awake()
        {
            ownedItemDict.Add(ItemType.Water, Water);
            ownedItemDict.Add(ItemType.Oil, Oil);
            ownedItemDict.Add(ItemType.Wire, Wire);
            ownedItemDict.Add(ItemType.Magnet, Magnet);
        }

        private void Update()
        {
            // Reacts when the button is released, and at most one branch runs per click.
            if (Input.GetMouseButtonUp(0))
            {
                var worldPos = MainCamera.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(worldPos, MainCamera.transform.forward);
                if (hit.collider != null && hit.transform.gameObject)
                {
                    // The water sits in a closed box: clicking the box opens it, shows the water
                    // and reports the pickup in one step, while clicking the water object itself
                    // is not handled.
                    if (hit.transform.gameObject == BoxClose && ownedItems.Contains(ItemType.Water))
                    {
                        BoxClose.SetActive(false);
                        BoxOpen.SetActive(true);
                        ownedItems.Remove(ItemType.Water);
                        Water.SetActive(true);
                        OnItemPickup?.Invoke(ItemType.Water);
                    }
                    else if (hit.transform.gameObject == Oil && ownedItems.Contains(ItemType.Oil))
                    {
                        // Picked-up items stay visible here; they are hidden only when FlyItemTo
                        // finishes.
                        ownedItems.Remove(ItemType.Oil);
                        OnItemPickup?.Invoke(ItemType.Oil);
                    }
                    else if (hit.transform.gameObject == Wire && ownedItems.Contains(ItemType.Wire))
                    {
                        ownedItems.Remove(ItemType.Wire);
                        OnItemPickup?.Invoke(ItemType.Wire);
                    }
                    else if (hit.transform.gameObject == Magnet && ownedItems.Contains(ItemType.Magnet))
                    {
                        ownedItems.Remove(ItemType.Magnet);
                        OnItemPickup?.Invoke(ItemType.Magnet);
                    }
                }
            }
        }

        public void FlyItemTo(ItemType itemType, Vector3 worldPos, Action onComplete = null)
        {
            // Types without an entry, such as Banner, return without calling onComplete.
            if (!ownedItemDict.ContainsKey(itemType))
                return;
            var item = ownedItemDict[itemType];
            item.transform.DOMove(worldPos, 0.5f).SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    item.SetActive(false);
                    onComplete?.Invoke();
                });
        }
    }
}
