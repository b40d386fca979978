/*
 * Clears the owning stage's entity targets and UI targets, each list only when its flag is set,
 * then recomputes the camera restrictions and completes at once.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;

public class TutorialActionClearTarget : TutorialAction
{
    public const string Name = "Targets/Clear";
    public const string Description = "Сбрасывает список целей.";

    /// <summary>
    /// When true, Begin empties Owner.Targets; when false that list is kept.
    /// </summary>
    public bool ClearEntities = true;
    public bool ClearUIs = true;

    protected override void Begin()
    {
        if (ClearEntities) Owner.Targets.Clear();
        if (ClearUIs) Owner.UITargets.Clear();

        // Runs after clearing so the camera restrictions are rebuilt from the emptied lists.
        GameCamera.UpdateRestrictions();

        Complete();
    }
}
