/*
 * Drives a tutorial as a chain of callbacks. StateChange sets up a stage, NextAction starts its
 * next action, and that action's completion calls NextAction again. When a stage's actions run
 * out, the stage after it in Stages follows; otherwise the run finishes as completed. IsRunning
 * and currentAction guard each step, so late callbacks and calls after Finish are ignored.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Runs a list of stages step by step: each stage's actions one after another, then the next
    /// stage in the list, until the last one ends, a GoTo changes the stage or Stop is called.
    /// </summary>
    public abstract class TutorialStageController : ScriptableObject, ITutorialStageController
    {
        public List<TutorialStage> Stages = new List<TutorialStage>();

        /// <summary>
        /// Rebuilt only when a stage lists entity ids; otherwise the previous stage's targets stay.
        /// </summary>
        [NonSerialized] private readonly List<EntityBase> targets = new List<EntityBase>();
        [NonSerialized] private readonly List<GameObject> uiTargets = new List<GameObject>();
        [NonSerialized] private TutorialAction currentAction;
        [NonSerialized] private int actionIndex;

        public List<EntityBase> Targets { get { return targets; } }
        public List<GameObject> UITargets { get { return uiTargets; } }
        public TutorialStage currentStage { get; private set; }
        public bool IsRunning { get; private set; }

        public event Action<ITutorialStageController> OnStopEvent;

        /// <summary>Raised as each stage starts.</summary>
        public event Action<ITutorialStageController> OnStartEvent;

        protected void Run(int _stage)
        {
            IsRunning = true;
            targets.Clear();
            uiTargets.Clear();
            // An index out of range finishes the run at once as completed.
            StateChange(_stage >= 0 && _stage < Stages.Count ? Stages[_stage] : null);
        }

        public void StateChange(TutorialStage _stage)
        {
            if (!IsRunning) return;
            // The running action is stopped first so it cannot complete into the new stage.
            StopAction();
            currentStage = _stage;
            if (_stage == null)
            {
                Finish(true);
                return;
            }

            // Targets become the player's entities whose data id appears in the stage's Entities.
            if (_stage.Entities != null && _stage.Entities.Length > 0 && Player.Current != null)
            {
                targets.Clear();
                foreach (EntityBase entity in Player.Current.Entities.GetEntities())
                    if (entity.EntityData != null && Array.IndexOf(_stage.Entities, entity.EntityData.id) >= 0)
                        targets.Add(entity);
            }

            OnStageBegin(Stages.IndexOf(_stage));
            OnStartEvent.Execute(this);
            // OnStageBegin or a handler may already have changed stage or stopped the run; this
            // outdated call then ends here.
            if (currentStage != _stage) return;
            actionIndex = -1;
            NextAction(_stage);
        }

        private void NextAction(TutorialStage _stage)
        {
            while (true)
            {
                actionIndex++;
                // Past the last action, the next stage in Stages runs. The run instead finishes
                // completed when no stage follows or this stage is not in Stages. Null actions are
                // skipped.
                if (actionIndex >= _stage.Actions.Count)
                {
                    int index = Stages.IndexOf(_stage);
                    StateChange(index >= 0 && index + 1 < Stages.Count ? Stages[index + 1] : null);
                    return;
                }
                TutorialAction action = _stage.Actions[actionIndex];
                if (action == null) continue;
                // Set before Run so that a completion reported during Run itself is accepted.
                currentAction = action;
                action.Run(this, this, OnActionComplete);
                return;
            }
        }

        private void OnActionComplete(TutorialAction _action)
        {
            // Drops callbacks from an action that is no longer current, or that arrive after the
            // run ended.
            if (!IsRunning || _action != currentAction) return;
            currentAction = null;
            NextAction(currentStage);
        }

        private void StopAction()
        {
            TutorialAction action = currentAction;
            // Cleared before Stop so that a completion raised by Stop is ignored.
            currentAction = null;
            if (action != null) action.Stop();
        }

        /// <summary>
        /// Ends the run where it is; OnStopEvent is raised as on a normal end.
        /// </summary>
        public void Stop()
        {
            if (!IsRunning) return;
            StopAction();
            Finish(false);
        }

        private void Finish(bool _completed)
        {
            IsRunning = false;
            currentStage = null;
            OnStopEvent.Execute(this);
            OnFinished(_completed);
            // If a handler called Run again, the targets of the new run are kept.
            if (IsRunning) return;
            targets.Clear();
            uiTargets.Clear();
        }

        protected virtual void OnStageBegin(int _index)
        {
        }

        protected virtual void OnFinished(bool _completed)
        {
        }

        public override string ToString()
        {
            return GetType().Name + " " + name + (currentStage != null ? "/" + currentStage.name : string.Empty);
        }
    }
}
