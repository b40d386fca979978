/*
 * Runs the configured Action synchronously and then completes the step in the same call.
 */
using UnityEngine;
using System;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;

public class TutorialActionExecute : TutorialAction
{

    public Action Action;

    protected override void Begin()
    {
        Action.Execute();
        Complete();
    }
}
