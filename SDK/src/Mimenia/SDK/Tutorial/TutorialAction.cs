using System;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// One step of a tutorial stage, kept in the stage asset with its fields. The stage calls Begin;
    /// the action calls Complete when it is done, and End runs once when the step is left
    /// (completed or stopped).
    /// </summary>
    public abstract class TutorialAction : ScriptableObject
    {
        [NonSerialized] private bool running;
        [NonSerialized] private Action<TutorialAction> onComplete;

        /// <summary>The controller running this step.</summary>
        protected ITutorialStageController Owner { get; private set; }

        /// <summary>The top controller of the run (the tutorial or quest), used as owner key.</summary>
        protected ITutorialStageController Root { get; private set; }

        protected abstract void Begin();

        protected virtual void End()
        {
        }

        /// <summary>
        /// Finishes the step; calls after the first (or after a stop) are ignored.
        /// </summary>
        protected void Complete()
        {
            if (!running) return;
            running = false;
            End();
            var done = onComplete;
            onComplete = null;
            if (done != null) done(this);
        }

        internal void Run(ITutorialStageController _owner, ITutorialStageController _root, Action<TutorialAction> _onComplete)
        {
            Owner = _owner;
            Root = _root;
            onComplete = _onComplete;
            running = true;
            Begin();
        }

        internal void Stop()
        {
            if (!running) return;
            running = false;
            onComplete = null;
            End();
        }
    }
}
