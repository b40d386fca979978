using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Runs tutorial stages; its actions read and edit its target lists.
    /// </summary>
    public interface ITutorialStageController
    {
        List<EntityBase> Targets { get; }
        List<GameObject> UITargets { get; }

        /// <summary>Raised when the run ends, finished or stopped.</summary>
        event Action<ITutorialStageController> OnStopEvent;

        TutorialStage currentStage { get; }

        /// <summary>Leaves the running stage (its action is ended) and starts _stage; null ends the run.</summary>
        void StateChange(TutorialStage _stage);
    }
}
