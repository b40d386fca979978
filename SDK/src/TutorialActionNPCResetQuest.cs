/*
 * Clears the quest of each citizen among the stage's entity targets and then completes. Other
 * entity types are skipped.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;

public class TutorialActionNPCResetQuest : TutorialAction
{
    public const string Name = "Misc/NPCResetQuest";

    protected override void Begin()
    {
        foreach (var t in Owner.Targets)
        {
            EntityCitizen citizen = t as EntityCitizen;

            if (citizen == null) continue;

            citizen.GiveQuest(null);
        }

        Complete();
    }
}
