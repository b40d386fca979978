using System;
using System.Collections.Generic;
using Mimenia.SDK.Quests;
using UnityEngine;

/// <summary>
/// A premade quest (QuestDatabase entry): its tasks, rewards and the quest giver id.
/// </summary>
[Serializable]
public class QuestData : DatabaseEntry
{
    public List<QuestTask> tasks = new List<QuestTask>();
    public List<QuestReward> rewards = new List<QuestReward>();
    public byte questGiver;

    public override List<ScriptableObject> ComponentList()
    {
        return null;
    }

    public override string GetCategoryKey()
    {
        return "none";
    }

    public override byte GetCategoryID()
    {
        return 0;
    }

    public override void SetCategory(byte _categoryID)
    {
    }
}
