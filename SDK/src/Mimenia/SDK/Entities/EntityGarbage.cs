using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Debris removed with one tool item (ItemRequired); gives Rewards and disappears.
    public class EntityGarbage : EntityBase
    {
        [SerializeField, Id(typeof(ItemDatabase))]
        private int itemRequired;

        public ItemLight[] Rewards = new ItemLight[0];

        public ItemData ItemRequired => ItemDatabase.instance[itemRequired];

        // uses a tool from the stock unless it was paid for; false when the player has none
        public bool Collect(bool _paid)
        {
            if (!_paid)
            {
                if (Player.Items.ItemCount(itemRequired) <= 0) return false;
                Player.Items.RemoveItem(itemRequired, 1);
            }
            Player.Items.AddItems(new List<Item>(ItemLight.AsItems(Rewards)), ViewGameObject, ProcessMethod.NoCheck, DisplayType.Drop);
            Destroy();
            return true;
        }
    }
}
