using System.Collections.Generic;
using Mimenia.SDK.Tutorial;
using UnityEngine;

/// <summary>
/// A scripted quest: Begin gives the player its order and plays its stages of tutorial actions
/// (a cutscene) meanwhile.
/// </summary>
public class QuestActions : TutorialStageController
{
    private static readonly List<QuestActions> playing = new List<QuestActions>();

    public QuestActionsOrder Orders = new QuestActionsOrder();

    /// <summary>
    /// True while the stages of some scripted quest are playing.
    /// </summary>
    public static bool IsCutsceneActive()
    {
        return playing.Count > 0;
    }

    [RuntimeInitializeOnLoadMethod]
    private static void ClearPlaying()
    {
        playing.Clear();
    }

    public void Begin()
    {
        if (IsRunning) return;
        if (Orders != null && !Orders.IsComplete) Orders.Begin(this);
        playing.Add(this);
        Run(0);
    }

    protected override void OnFinished(bool _completed)
    {
        playing.Remove(this);
    }
}
