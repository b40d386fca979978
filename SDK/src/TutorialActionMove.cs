/*
 * Sends units found under the stage's targets to a point or a wandering area. Begin calls Move for
 * each entity view and then each UI target. Move hooks the unit's OnStop to StopChecker and adds
 * the unit to waitList. StopChecker removes the unit, notifies a move-reactor entity and completes
 * when waitList empties. TryComplete completes right away when not waiting or when nothing is
 * pending.
 */
using UnityEngine;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;

public class TutorialActionMove : TutorialAction
{
    public const string Name = "Visual/MoveUnit";

    [VectorPositioner]
    public Vector3 Target;

    /// <summary>
    /// A zero size makes the unit walk straight to Target. Any other size makes it move around
    /// Target within that area.
    /// </summary>
    [Tooltip("Размер зоны в точке назначения, в пределах которой Юнит будет перемещаться. Если оставить ноль - будет стоять на месте.")]
    public Vector2 AreaSize = Vector3.zero;

    [Tooltip("Перемещать лишь первую найденную цель")]
    public bool FirstTargetOnly = true;
    [Tooltip("Ждать ли пока Юнит дойдет до точки.")]
    public bool WaitForComplete = true;

    /// <summary>
    /// Units still moving. It is cleared in Begin, so the step can run again.
    /// </summary>
    List<Unit> waitList = new List<Unit>();

    protected override void Begin()
    {
        waitList.Clear();

        foreach (var t in Owner.Targets)
        {
            // An entity that implements the reactor interface is told the move is starting before
            // its unit is moved.
            TutorialActionMoveReactor reactor = t as TutorialActionMoveReactor;
            if (reactor != null) reactor.TutorialMoveBegin();

            // With FirstTargetOnly, the first target whose view holds a Unit ends the search.
            if (Move(t.ViewGameObject) && FirstTargetOnly)
            {
                TryComplete();
                return;
            }
        }

        foreach (var t in Owner.UITargets)
            if (Move(t) && FirstTargetOnly)
            {
                TryComplete();
                return;
            }

        TryComplete();
    }

    void TryComplete()
    {
        if (!WaitForComplete || waitList.Count == 0) Complete();
    }

    bool Move(GameObject _object)
    {
        if (_object == null) return false;

        Unit unit = _object.GetComponentInChildren<Unit>();

        if (unit == null) return false;

        unit.OnStop += StopChecker;
        waitList.Add(unit);

        // MoveAroundGlobal gives no result, so only the direct-move path can fail.
        bool can = true;

        if (AreaSize != Vector2.zero)
        {
            unit.MoveAroundGlobal(Target, AreaSize);
        }
        else
        {
            can = unit.Move(Target);
        }

        // A refused move is unhooked and removed straight away without calling Complete. Begin's
        // TryComplete then completes the step if no units remain.
        if (!can)
            StopChecker(unit, false);

        // Returns true for any unit found, even when its move was refused.
        return true;
    }

    /// <summary>
    /// Called with false from Move, and with true through the one-argument overload that OnStop
    /// invokes.
    /// </summary>
    void StopChecker(Unit _caller, bool _callComplete)
    {
        _caller.OnStop -= StopChecker;

        waitList.Remove(_caller);

        var view = _caller.GetComponent<EntityView>();
        if(view != null)
        {
            TutorialActionMoveReactor reactor = view.Entity as TutorialActionMoveReactor;

            if (reactor != null) reactor.TutorialMoveEnd();
        }

        if (waitList.Count == 0 && _callComplete) Complete();
    }

    void StopChecker(Unit _caller)
    {
        StopChecker(_caller, true);
    }
}
