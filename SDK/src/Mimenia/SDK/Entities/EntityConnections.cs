/*
 * Returns the component list configured for an entity or item category in the matching database's
 * category settings. When the database instance is missing, it logs an error and returns a new
 * empty list. A category with no settings also gets a new empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Entities
{
    public static class EntityConnections
    {
        public static List<ScriptableObject> CategoryComponentList(EntityCategory category)
        {
            if (EntityDatabase.instance == null)
            {
                Debug.LogError("EntityDatabase not found!");
                return new List<ScriptableObject>();
            }

            var cdata = EntityDatabase.instance.categorySettings.Find(e => e.category == category);
            if (cdata == null)
                return new List<ScriptableObject>();

            return cdata.Components;
        }

        public static List<ScriptableObject> CategoryComponentList(ItemCategory category)
        {
            if (ItemDatabase.instance == null)
            {
                Debug.LogError("EntityDatabase not found!");
                return new List<ScriptableObject>();
            }

            var cdata = ItemDatabase.instance.categorySettings.Find(e => e.category == category);
            if (cdata == null)
                return new List<ScriptableObject>();

            return cdata.Components;
        }

    }
}
