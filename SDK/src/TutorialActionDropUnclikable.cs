/*
 * Filters the stage's entity targets down to those whose map-object data is clickable, then
 * refreshes the camera restrictions and completes.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Entities;

public class TutorialActionDropUnclikable : TutorialAction
{
    public const string Name = "Targets/DropUnclickable";

    protected override void Begin()
    {
        // Runs backward so RemoveAt never shifts an index that is still to be visited.
        for (int i = Owner.Targets.Count - 1; i >= 0; i--)
        {
            var comp = Owner.Targets[i].GetData<ComponentMapObjectData>();

            // A target with no ComponentMapObjectData is dropped too.
            if (comp == null || !comp.IsClickable)
                Owner.Targets.RemoveAt(i);
        }

        GameCamera.UpdateRestrictions();

        Complete();
    }
}
