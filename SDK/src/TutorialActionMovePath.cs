/*
 * Sends units found under the stage's targets along a Bezier path. Units are tracked in waitList,
 * and the step completes when the last one reports OnStop, or at once when WaitForComplete is off.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;

public class TutorialActionMovePath : TutorialAction
{
    public const string Name = "Visual/MoveUnitPath";

    public BezierPath Path;

    [Tooltip("Перемещать лишь первую найденную цель")]
    public bool FirstTargetOnly = true;
    [Tooltip("Ждать ли пока Юнит дойдет до точки.")]
    public bool WaitForComplete = true;

    List<Unit> waitList = new List<Unit>();

    protected override void Begin()
    {
        // Without a path, the step logs an error and completes so the tutorial can continue.
        if(Path == null)
        {
            Debug.LogError("Path not specified!");
            Complete();
            return;
        }

        waitList.Clear();

        foreach (var t in Owner.Targets)
            if (Move(t.ViewGameObject) && FirstTargetOnly)
            {
                // When waiting, Complete comes from StopChecker; with no unit moved the step
                // completes at once.
                if (!WaitForComplete)
                    Complete();

                return;
            }

        foreach (var t in Owner.UITargets)
            if (Move(t) && FirstTargetOnly)
            {
                if (!WaitForComplete)
                    Complete();

                return;
            }

        // This also covers the case where no target held a Unit.
        if (!WaitForComplete || waitList.Count == 0)
            Complete();
    }

    bool Move(GameObject _object)
    {
        Unit unit = _object.GetComponentInChildren<Unit>();

        if (unit == null) return false;

        unit.OnStop += StopChecker;
        waitList.Add(unit);
        unit.Move(Path);

        return true;
    }

    /// <summary>
    /// Unhooks itself and completes the step when the last tracked unit stops.
    /// </summary>
    void StopChecker(Unit _caller)
    {
        _caller.OnStop -= StopChecker;

        waitList.Remove(_caller);

        if (waitList.Count == 0) Complete();
    }
}
