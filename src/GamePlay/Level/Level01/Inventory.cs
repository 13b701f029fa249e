using System;
using System.Linq;
using UnityEngine;

namespace GamePlay.Level.Level01
{
    /// <summary>
    /// The inventory slots; each slot's use is handed on through OnUseItem to the step that set it.
    /// </summary>
    public class Inventory : MonoBehaviour
    {
        public InventoryItem[] Items;

        public Action<ItemType> OnUseItem;

        private void Awake()
        {
            foreach (var item in Items)
            {
                item.OnUseItem = (itemType) => OnUseItem?.Invoke(itemType);
            }
        }

        /// <summary>
        /// The first empty slot, or null when the inventory is full.
        /// </summary>
        public InventoryItem FindNextEmptyItem()
        {
            return Items.FirstOrDefault(item => item.ItemType == ItemType.None);
        }
    }
}
