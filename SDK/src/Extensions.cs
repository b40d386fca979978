using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// Vector and collider helpers, and the lookup of what produces an item.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// A random offset in the XZ plane: x and z are range.x and range.z times a random factor in
    /// [min, max]; y is 0.
    /// </summary>
    public static Vector3 RandomXZ(this Vector3 range, float min, float max)
    {
        return new Vector3(range.x * UnityEngine.Random.Range(min, max), 0f, range.z * UnityEngine.Random.Range(min, max));
    }

    public static Vector3 SetY(this Vector3 vector, float y)
    {
        return new Vector3(vector.x, y, vector.z);
    }

    public static Vector2 xz(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.z);
    }

    /// <summary>
    /// The world position of the box's centre.
    /// </summary>
    public static Vector3 GetPoint(this BoxCollider box)
    {
        return box.transform.TransformPoint(box.center);
    }

    /// <summary>
    /// A random world point inside the box, at the height of its centre.
    /// </summary>
    public static Vector3 GetRandomPoint(this BoxCollider box)
    {
        var local = box.center + new Vector3(
            (UnityEngine.Random.value - 0.5f) * box.size.x,
            0f,
            (UnityEngine.Random.value - 0.5f) * box.size.z);
        return box.transform.TransformPoint(local);
    }

    [Flags]
    public enum ProducerType
    {
        Entity = 1,
        Clicker = 2,
        NPC = 4,
        CristmasTree = 8,
        Achievement = 16
    }

    /// <summary>
    /// A world object that can give an item, and how.
    /// </summary>
    public class Producer
    {
        public GameObject Object;
        public ProducerType Type;
    }

    /// <summary>
    /// The shown objects of the current player's world that can give the item: producers with a
    /// recipe for it (Entity), clickers of groups that drop it (Clicker), citizens whose quest
    /// rewards it (NPC), the Christmas tree whose reward generator gives it (CristmasTree).
    /// Achievements have no world object, so that type finds nothing.
    /// </summary>
    public static List<Producer> GetProducers(Item item, ProducerType types)
    {
        var result = new List<Producer>();
        var player = Player.Current;
        if (item == null || player == null || player.Entities == null)
            return result;

        foreach (var entity in player.Entities.GetEntities())
        {
            var view = entity.ViewGameObject;
            if (view == null)
                continue;

            var tree = entity as EntityChristmasTree;
            var npc = entity as EntityNPC;
            if (tree != null)
            {
                if ((types & ProducerType.CristmasTree) != 0 && tree.JoyGenerator != null && tree.JoyGenerator.RewardList.GetItems().Exists(d => d.id == item.id))
                    result.Add(new Producer { Object = view, Type = ProducerType.CristmasTree });
            }
            else if (npc != null)
            {
                if ((types & ProducerType.NPC) != 0 && npc.Quest != null && npc.Quest.rewards.Contains(r => r.itemID == item.id))
                    result.Add(new Producer { Object = view, Type = ProducerType.NPC });
            }
            else if ((types & ProducerType.Entity) != 0)
            {
                var jobs = entity.GetData<ComponentJobQueueData>();
                if (jobs != null && jobs.Settings != null && jobs.Settings.GetRecipe(item.id) != null)
                    result.Add(new Producer { Object = view, Type = ProducerType.Entity });
            }
        }

        if ((types & ProducerType.Clicker) != 0 && ClickerManager.Instance != null)
        {
            var groups = ClickerManager.Instance.GetProducer(item.id);
            foreach (var clicker in ClickerObject.Existing)
            {
                if (clicker != null && clicker.Group != null && groups.Contains(clicker.Group.Index))
                    result.Add(new Producer { Object = clicker.gameObject, Type = ProducerType.Clicker });
            }
        }
        return result;
    }

    /// <summary>
    /// The categories of the shop's entity types that have a recipe for the item.
    /// </summary>
    public static List<EntityCategory> GetProducerTypes(this Item item)
    {
        var result = new List<EntityCategory>();
        if (item == null || EntityDatabase.instance == null)
            return result;

        foreach (var entry in EntityDatabase.instance.entries)
        {
            var data = entry as EntityData;
            if (data == null || data.shopPacks.Count == 0 || result.Contains(data.Category))
                continue;
            var queue = ComponentJobQueue.Get(data);
            if (queue != null && queue.GetRecipe(item.id) != null)
                result.Add(data.Category);
        }
        return result;
    }
}
