using System;
using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    // A storage tab: icon, title and the entity and item categories it lists.
    [Serializable]
    public class StorageCategories
    {
        public Sprite icon;
        public string name;
        public EntityCategory[] EntityCategory;
        public ItemCategory[] ItemCategory;
    }
}
