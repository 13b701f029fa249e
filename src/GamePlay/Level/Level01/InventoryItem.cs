/*
 * One inventory slot that shows the object for its assigned item and, when clicked, uses that item
 * only at a matching level step. SetItem stores the type without changing any visuals, so ShowItem
 * must follow it, and ShowItem is also what makes the slot clickable. On a successful use the slot
 * raises OnUseItem with the type, then empties itself to None and hides every object.
 */
using System;
using System.Collections.Generic;
using CommonFramework.Runtime;
using GamePlay.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GamePlay.Level.Level01
{
    public class InventoryItem : MonoBehaviour, IPointerClickHandler
    {
        public ItemType ItemType;
        
        public GameObject Water;
        public GameObject Oil;
        public GameObject Wire;
        public GameObject Magnet;
        public GameObject Banner;
        public GameObject Bettery;
        /// <summary>
        /// Maps each item type to its display object; Add throws on a duplicate key, and None has
        /// no entry, so None shows nothing.
        /// </summary>
        private Dictionary<ItemType, GameObject> itemDict = new Dictionary<ItemType, GameObject>();

        /// <summary>
        /// Set only by ShowItem when the type has an entry, and cleared only after a successful
        /// use.
        /// </summary>
        private bool canClick;
        
        public Action<ItemType> OnUseItem;
        private void Awake()
        {
            itemDict.Add(ItemType.Water, Water);
            itemDict.Add(ItemType.Oil, Oil);
            itemDict.Add(ItemType.Wire, Wire);
            itemDict.Add(ItemType.Magnet, Magnet);
            itemDict.Add(ItemType.Banner, Banner);
            itemDict.Add(ItemType.Bettery, Bettery);
        }

        public void SetItem(ItemType itemType)
        {
            this.ItemType = itemType;
        }

        public void ShowItem()
        {
            foreach (var kv in itemDict)
            {
                // Activates exactly the entry that matches ItemType and hides the rest; for None
                // every object is hidden and canClick keeps its previous value.
                kv.Value.SetActive(kv.Key == this.ItemType);
                if (kv.Key == this.ItemType)
                {
                    canClick = true;
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (canClick)
            {
                UseItem();
            }
        }

        private void UseItem()
        {
            if (this.ItemType == ItemType.None)
                return;
            // Each usable type is tied to one zero-based step of level 0: Oil to 5, Magnet to 6,
            // Banner to 12 and Water to 14. For example, clicking Oil while CurStepIndex is 4 does
            // nothing and the item stays in the slot.
            switch (this.ItemType)
            {
                case ItemType.Water:
                    if (LevelMgr.Instance.CurLevelId == 0
                        && LevelMgr.Instance.CurStepIndex == 14)
                    {
                        OnUseItem?.Invoke(this.ItemType);
                        this.ItemType = ItemType.None;
                        canClick = false;
                        ShowItem();
                    }
                    break;
                case ItemType.Oil:
                    if (LevelMgr.Instance.CurLevelId == 0
                        && LevelMgr.Instance.CurStepIndex == 5)
                    {
                        OnUseItem?.Invoke(this.ItemType);
                        this.ItemType = ItemType.None;
                        canClick = false;
                        ShowItem();
                    }
                    break;
                case ItemType.Magnet:
                    if (LevelMgr.Instance.CurLevelId == 0
                        && LevelMgr.Instance.CurStepIndex == 6)
                    {
                        OnUseItem?.Invoke(this.ItemType);
                        this.ItemType = ItemType.None;
                        canClick = false;
                        ShowItem();
                    }
                    break;
                case ItemType.Banner:
                    if (LevelMgr.Instance.CurLevelId == 0
                        && LevelMgr.Instance.CurStepIndex == 12)
                    {
                        OnUseItem?.Invoke(this.ItemType);
                        this.ItemType = ItemType.None;
                        canClick = false;
                        ShowItem();
                    }
                    break;
                // Wire and Bettery are never used up here, so clicking them has no effect.
                case ItemType.Wire:
                    break;
                case ItemType.Bettery:
                    break;
                // Any type not named in the switch throws when it is clicked.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
