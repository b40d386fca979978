/*
 * Keeps only the first entity target of the owning stage, recomputes the camera restrictions and
 * completes.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;

public class TutorialActionDropSecondaryTargets : TutorialAction
{
    public const string Name = "Targets/DropSecondary";

    protected override void Begin()
    {
        // Stops at index 1 so element 0 survives. With 3 targets, indices 2 and 1 are removed.
        for (int i = Owner.Targets.Count - 1; i > 0; i--)
            Owner.Targets.RemoveAt(i);

        GameCamera.UpdateRestrictions();

        Complete();
    }
}
