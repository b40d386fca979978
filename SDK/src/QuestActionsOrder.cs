using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Quests;

/// <summary>
/// The order of a scripted quest: a quest the player cannot skip, registered with Player.Tasks.
/// Once the player holds its items they are exchanged for its rewards and the order completes.
/// </summary>
[Serializable]
public class QuestActionsOrder
{
    public List<QuestTask> tasks = new List<QuestTask>();
    public List<QuestReward> rewards = new List<QuestReward>();

    [NonSerialized] private QuestInfo quest;
    [NonSerialized] private Player player;
    [NonSerialized] private bool exchanging;

    public QuestActions OwnerQuest { get; private set; }
    public bool IsComplete { get; set; }

    public QuestInfo Quest
    {
        get { return quest; }
    }

    public void Begin(QuestActions _owner)
    {
        if (player != null || Player.Current == null) return;
        OwnerQuest = _owner;
        player = Player.Current;
        quest = new QuestInfo { complex = QuestComplexity.Premade };
        foreach (var t in tasks) quest.tasks.Add(t.Clone());
        foreach (var r in rewards) quest.rewards.Add(r.Clone());

        player.Tasks.AddQuest(quest);
        player.Tasks.OnUpdate += Check;
        CBQuestManager.QuestBegin(this);
        Check();
    }

    private void Check()
    {
        if (player == null || exchanging || IsComplete || quest.state != QuestState.Active || !quest.ready) return;
        exchanging = true;
        _QuestHelper.TryExchangeItems(quest, () =>
        {
            player.Tasks.QuestComplete(quest);
            IsComplete = true;
            Stop();
        }, player);
        exchanging = false;
    }

    /// <summary>
    /// Closes the order: a complete order counts as finished, any other is cancelled.
    /// </summary>
    public void Stop()
    {
        if (player == null) return;
        Player owner = player;
        player = null;
        owner.Tasks.OnUpdate -= Check;
        owner.Tasks.QuestCancel(quest);
        if (IsComplete) CBQuestManager.QuestComplete(this);
    }
}
