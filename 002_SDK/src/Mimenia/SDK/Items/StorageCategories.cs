using System;
using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// One storage tab: its icon and title, and the entity and item categories it lists.
    /// </summary>
    [Serializable]
    public class StorageCategories
    {
        public Sprite icon;
        public string name;
        public EntityCategory[] EntityCategory = new EntityCategory[0];
        public ItemCategory[] ItemCategory = new ItemCategory[0];
    }
}
