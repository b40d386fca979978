using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Job-queue settings: the recipes an entity makes, its starting queue slots and the gem price
    /// of each slot number (SlotPrices[n-1] for slot n; 0 = cannot be bought).
    /// </summary>
    public class ComponentJobQueue : EntityComponent
    {
        public List<ItemCraftData> RecipeList = new List<ItemCraftData>();
        public Sprite CollectorImage;
        public int Slots = 2;
        public int[] SlotPrices = new int[0];

        public ItemCraftData GetRecipe(int _itemId)
        {
            return RecipeList.Find(r => r != null && r.Item != null && r.Item.id == _itemId);
        }

        /// <summary>The job-queue definition of an entity type (its own, else its category's), or null.</summary>
        public static ComponentJobQueue Get(EntityData _data)
        {
            if (_data == null) return null;
            if (_data.Components != null)
            {
                foreach (var c in _data.Components)
                {
                    var queue = c as ComponentJobQueue;
                    if (queue != null) return queue;
                }
            }
            foreach (var c in EntityConnections.CategoryComponentList(_data.Category))
            {
                var queue = c as ComponentJobQueue;
                if (queue != null) return queue;
            }
            return null;
        }

        public override EntityComponentData CreateData(EntityBase _entity)
        {
            return new ComponentJobQueueData(_entity, this);
        }
    }
}
