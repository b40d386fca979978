/*
 * Runs a follow-up tutorial when the root stage controller stops, whether it stopped normally or
 * was interrupted. Begin records the tutorial in a static map keyed by Root and hooks the root's
 * stop event. The static ExecuteOnStop handler unhooks itself, takes the entry out of the map and
 * begins it. The step completes immediately, while the follow-up runs later.
 */
using UnityEngine;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Gamble;

public class TutorialActionExecuteOnEnd : TutorialAction
{
    public const string Name = "Misc/ExecuteOnEnd";
    public const string Description = "Выполняет указанный туториал по завершении данного. Особенность в том, что выполнение происходит даже если туториал прерывается на полпути, позволяя очистить какие-то временные изменения";

    public Tutorial Actions;

    /// <summary>
    /// Static and shared by every instance. Only one follow-up is kept per root, and a later Begin
    /// on the same root overwrites the earlier one.
    /// </summary>
    static Dictionary<ITutorialStageController, Tutorial> Registered = new Dictionary<ITutorialStageController, Tutorial>();

    protected override void Begin()
    {
        //Вторая подписка на OnStopEvent. Эти колбеки должны вызываться последними, поэтому Root несколько раз запоминается в списке
        Root.OnStopEvent -= ExecuteOnStop;
        // Removing before adding keeps a single subscription even if Begin runs more than once for
        // the same root.
        Root.OnStopEvent += ExecuteOnStop;

        Registered[Root] = Actions;

        Complete();
    }

    static void ExecuteOnStop(ITutorialStageController _tutorialStageController)
    {
        // Unsubscribes first, so a stop raised later on the same controller does not run the
        // follow-up again.
        _tutorialStageController.OnStopEvent -= ExecuteOnStop;

        Tutorial target;
        if (Registered.TryGetValue(_tutorialStageController, out target)) {
            // The entry is removed before target.Begin runs.
            Registered.Remove(_tutorialStageController);
            target.Begin();
        }
        else
        {
            Registered.Remove(_tutorialStageController);
        }
    }
}
