using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Debris removed with one tool item (ItemRequired); gives Rewards and disappears.
    /// </summary>
    [RequireComponent(typeof(ComponentMapObject))]
    public class EntityGarbage : EntityBase
    {
        [SerializeField, Id(typeof(ItemDatabase))]
        private int itemRequired;

        public ItemLight[] Rewards = new ItemLight[0];

        public ItemData ItemRequired { get { return ItemDatabase.instance[itemRequired]; } }

        protected override void Init()
        {
            base.Init();
            GetData<ComponentMapObjectData>().IsDraggable = false;
        }

        /// <summary>
        /// Uses one tool from the stock; with _paid the tool was already charged. False when the
        /// player has no tool.
        /// </summary>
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
