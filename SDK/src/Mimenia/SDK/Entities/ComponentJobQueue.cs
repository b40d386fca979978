using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Job-queue settings: recipes, starting slots, gem price of slot n at SlotPrices[n-1] (0: not for sale).
    public class ComponentJobQueue : EntityComponent
    {
        public List<ItemCraftData> RecipeList = new List<ItemCraftData>();
        public Sprite CollectorImage;
        public int Slots = 2;
        public int[] SlotPrices = new int[0];

        public ItemCraftData GetRecipe(int _itemId)
        {
            return RecipeList.Find(r => r.Item.id == _itemId);
        }

        // The definition of an entity type: its own, else its category's; null if none.
        public static ComponentJobQueue Get(EntityData _data)
        {
            return (_data.Components.Find(c => c is ComponentJobQueue)
                    ?? EntityConnections.CategoryComponentList(_data.Category).Find(c => c is ComponentJobQueue)) as ComponentJobQueue;
        }

        public override EntityComponentData CreateData(EntityBase _entity)
        {
            return new ComponentJobQueueData(_entity, this);
        }
    }
}
