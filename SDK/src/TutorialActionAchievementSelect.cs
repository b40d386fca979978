/*
 * Tutorial step that waits until some achievement is done, then points an arrow at that
 * achievement's take-reward button in the achievements window. Begin lets the camera reach the
 * window's pool and checks once. If nothing is done yet, it checks again on each
 * OnAchievementReady. CheckVisible tracks the pooled list: while the line is shown it adds the
 * button as a UI target and shows the arrow, and when the line is hidden it removes both. Closing
 * the window or stopping the owner removes every subscription, the arrow and the camera
 * permission.
 */
using System;
using Candlelight.UI;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using Predicate = Mimenia.SDK.Common.Predicate;

public class TutorialActionAchievementSelect : TutorialAction
{
    public const string Name = "Misc/SelectAchievement";

    private Achievement achievement;
    private UIAchievementInterface wnd;

    private AchievementLine selectedLine;

    protected override void Begin()
    {
        wnd = GUIManager.Instance.GetWindow<UIAchievementInterface>();
        wnd.OnThisClosed += OnWindowClosed;
        GameCamera.Allow(this, GameCamera.Restrictions.None, null, wnd.achievementsPool.gameObject);
        selectedLine = null;

        CheckForDone();
        Owner.OnStopEvent += OnOwnerEnd;
    }

    private void OnWindowClosed()
    {
        // Closing the window runs the same teardown as stopping the owner.
        OnOwnerEnd(null);
    }

    private void OnOwnerEnd(ITutorialStageController _tutorialStageController)
    {
        Owner.OnStopEvent -= OnOwnerEnd;
        wnd.OnThisClosed -= OnWindowClosed;
        wnd.achievementsPool.OnItemShow -= CheckVisible;
        wnd.achievementsPool.OnItemHide -= CheckVisible;
        FloatingGUI.Hide(Root);
        GameCamera.Disallow(this);
        // Clearing wnd makes any later pool callback return early in CheckVisible.
        wnd = null;
    }

    protected override void End()
    {
        Player.Current.Achievements.OnAchievementReady -= CheckForDone;
    }

    public void CheckForDone()
    {
        // Unsubscribing first keeps the handler from being added again on each miss below.
        Player.Current.Achievements.OnAchievementReady -= CheckForDone;
        achievement = Player.Current.Achievements.Achivements.Find(t => t.done);
        if (achievement != null)
        {
            CheckVisible();
            // The step completes right away. The arrow and pool subscriptions stay until the
            // window closes or the owner stops.
            Complete();
            return;
        }
        Player.Current.Achievements.OnAchievementReady += CheckForDone;
    }

    private void CheckVisible()
    {
        // Lines are pooled, so while the line is hidden the step waits for an item show, and while
        // shown it waits for an item hide. Once the window is closed there is nothing to show.
        if (wnd == null) return;
        // A null line means the done achievement has no line shown at the moment.
        var line = achievement.done ? wnd.GetLine(achievement, false) : null;
        if (line != null)
        {
            if (selectedLine == null)
            {
                Owner.UITargets.Add(line.takeRewardButton.gameObject);
                GameCamera.UpdateRestrictions();
                FloatingGUI.ArrowShow(Root, line.takeRewardButton.transform, Vector3.right*0.5f, 90f);
                wnd.achievementsPool.OnItemShow -= CheckVisible;
                wnd.achievementsPool.OnItemHide += CheckVisible;
                selectedLine = line;
            }
        }
        else
            if (selectedLine != null)
            {
                Owner.UITargets.Remove(selectedLine.takeRewardButton.gameObject);
                GameCamera.UpdateRestrictions();
                FloatingGUI.Hide(Root);
                wnd.achievementsPool.OnItemHide -= CheckVisible;
                wnd.achievementsPool.OnItemShow += CheckVisible;
                selectedLine = null;
            }
            else
            {
                // Removing then adding keeps exactly one OnItemShow subscription, however often
                // this branch runs.
                wnd.achievementsPool.OnItemShow -= CheckVisible;
                wnd.achievementsPool.OnItemShow += CheckVisible;
            }
    }

    /// <summary>
    /// Adapts the pool's item events to the parameterless check.
    /// </summary>
    private void CheckVisible(IPooledScrollPanelItem _pooledScrollPanelItem)
    {
        CheckVisible();
    }
}
