/*
 * Tops up the player's premade quests of the selected type to RequiredQuests. Each new quest asks
 * for one unit of a randomly chosen resource the player holds. For the Tasks type, the new quests
 * are then handed out to citizens that do not already hold a premade quest. The step completes in
 * every path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Items;

public class TutorialActionGiveQuest : TutorialAction
{
    public const string Name = "Misc/GiveQuests";

    [TypeSerialisedFilter(typeof(TaskManagerBasic), false)]
    public TypeSerialized QuestType;

    [Tooltip("Требуемкое количество квестов данного типа")]
    public int RequiredQuests = 1;

    protected override void Begin()
    {
        // The component is looked up by the serialized type. If the player lacks it, the step
        // completes without doing anything.
        TaskManagerBasic taskContainer = (TaskManagerBasic)Player.Current.GetComponent(QuestType);

        if (taskContainer == null)
        {
            Complete();
            return;
        }

        List<Item> resources = new List<Item>(Player.Current.Items.GetItemTypesByCategory(ItemCategory.Resource));
        List<QuestInfo> quests = new List<QuestInfo>(RequiredQuests);

        int existing = 0;

        // Only active quests marked Premade count toward the target. For example, with
        // RequiredQuests 3 and one premade quest active, two new quests are built.
        foreach (var e in taskContainer.ActiveQuests)
            if (e.complex == QuestComplexity.Premade) existing++;

        for(; existing < RequiredQuests; existing++)
        {
            Item resource = resources.GetRandom();

            // Stops early once no resources remain, so fewer quests than requested can be built.
            if (resource == null) break;

            // Decrements the count so the same resource is not chosen more times than its count
            // allows. A resource is dropped from the pool when its count reaches zero.
            resource.Count--;

            if (resource.Count <= 0)
                resources.Remove(resource);

            QuestInfo quest = new QuestInfo()
            {
                type = taskContainer.GetQuestType(),
                tasks = new List<QuestTask>()
                {
                    new QuestTask()
                    {
                        itemCount = 1,
                        itemID = resource.id,
                        progress = 0,
                        type = QuestTaskType.Items_Get
                    }
                }
            };

            quests.Add(quest);
        }

        // The built quests are given out only for the Tasks type. For any other type this method
        // adds them nowhere.
        if(quests.Count > 0 && QuestType == (TypeSerialized)typeof(Tasks))
        {
            List<EntityCitizen> npcs = Player.Current.Entities.GetEntities<EntityCitizen>();

            for (int i = npcs.Count - 1; i >= 0; i--)
                if (npcs[i].Quest != null && npcs[i].Quest.complex == QuestComplexity.Premade)
                    npcs.RemoveAt(i);

            // Orders citizens that already hold a non-premade quest before those with none. This
            // puts those citizens first in line for the new quests.
            npcs.Sort((EntityCitizen _l, EntityCitizen _r) =>
            {
                if (_l.Quest == null && _r.Quest == null) return 0;
                if (_l.Quest != null && _r.Quest != null) return 0;
                if (_l.Quest != null) return -1;
                if (_r.Quest != null) return 1;
                else return 0;
            });

            foreach (var npc in npcs)
            {
                QuestInfo quest = quests.First();

                // Stops once the built quests run out. Any citizens left over receive nothing.
                if (quest == null) break;

                quests.RemoveAt(0);

                // The quest is registered with the container before it is given to the citizen.
                taskContainer.AddQuest(quest);
                npc.GiveQuest(quest);
            }
        }

        Complete();
    }
}
