/*
 * Tutorial step that, when the root stage is a QuestActions, marks its Orders complete and stops
 * them, then stops the quest actions. It completes immediately in every case.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionAbandon : TutorialAction
{
    public const string Name = "Quests/Abandon";

    protected override void Begin()
    {
        QuestActions _questActions = Root as QuestActions;
        if (_questActions != null)
        {
            if (_questActions.Orders != null)
            {
                _questActions.Orders.IsComplete = true;
                _questActions.Orders.Stop();
            }
            _questActions.Stop();
        }
        Complete();
    }
}
