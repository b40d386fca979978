/*
 * Jumps the owning tutorial to another stage.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;

public class TutorialActionGoTo : TutorialAction
{
    public const string Name = "Misc/GoTo";

    public TutorialStage Target;

    protected override void Begin()
    {
        // Complete is not called: control moves to Target through StateChange instead.
        Owner.StateChange(Target);
    }
}
