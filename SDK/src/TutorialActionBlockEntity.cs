/*
 * Tutorial step that blocks, unblocks or clears clickability on every owner target that has map
 * object data, keyed by the root stage. It completes immediately. Each data it touches is recorded
 * in a static map under that root. When the root stops, the static handler resets clickability on
 * all recorded data and drops the entry.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using Object = UnityEngine.Object;
using Predicate = Mimenia.SDK.Common.Predicate;

public class TutorialActionBlockEntity : TutorialAction
{
    public const string Name = "Entities/Block";

    public enum Mode
    {
        Block,
        Unblock,
        Clear
    }

    public Mode BlockMode;

    private static Dictionary<ITutorialStageController, List<ComponentMapObjectData>> Maps =
      new Dictionary<ITutorialStageController, List<ComponentMapObjectData>>();

    protected override void Begin()
    {
        // Removing then adding keeps a single OnStop subscription per root, even when several
        // steps of this kind run under it.
        Root.OnStopEvent -= OnStop;
        Root.OnStopEvent += OnStop;
        
        var list = Maps.GetOrNew(Root);
        foreach (EntityBase _entityBase in Owner.Targets)
        {
            var cmo = _entityBase.GetData<ComponentMapObjectData>();
            if (cmo == null)
            {
                continue;
            }
            // Data is recorded in every mode, including Clear, so the stop handler resets it. A
            // target touched by several steps is listed once per step.
            list.Add(cmo);
            switch (BlockMode)
            {
                case Mode.Block:
                    cmo.IsClickableSet(Root, false, 25);
                    break;
                case Mode.Unblock:
                    cmo.IsClickableSet(Root, true, 25);
                    break;
                case Mode.Clear:
                    cmo.IsClickableReset(Root);
                    break;
            }
        }
        Complete();
    }


    private static void OnStop(ITutorialStageController _tutorialStageController)
    {
        // The handler unsubscribes itself before resetting, since it is meant to run once per
        // stop.
        _tutorialStageController.OnStopEvent -= OnStop;

        var list = Maps.GetOrDefault(_tutorialStageController);
        if (list != null)
        {
            foreach (ComponentMapObjectData data in list)
            {
                data.IsClickableReset(_tutorialStageController);
            }
            Maps.Remove(_tutorialStageController);
        }
    }
}
