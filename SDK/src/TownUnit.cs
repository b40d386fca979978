/*
 * A unit that walks either with the base class's own movement or through a NavAgent, depending on
 * MoveAroundWithNavigator. Awake forwards the agent's callbacks into the unit's stop and move
 * events. Handlers on those events drive the appearance animation, the IsMoving flag and local
 * avoidance. The agent's move callback also steps the transform toward each position at speed. A
 * static list holds every enabled unit flagged for avoidance, and GetOthers returns it, so these
 * units avoid one another.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof (NavAgent))]
public class TownUnit : Unit
{
    public event Action OnEnabled;

    private NavAgent navAgent;
    public bool MoveAroundWithNavigator = false;

    [SerializeField] private float speed = 1f;

    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }

    public bool IncludeInAvoidanceList = true;

    protected override void Awake()
    {
        base.Awake();
        if (appearance == null && appearancePrefab != null)
        {
            SetupAppearance();
        }
        // These handlers run on every stop and move event, whichever path raised it.
        OnStop += unit =>
        {
            if (appearance != null)
            {
                appearance.OnStop();
            }
            IsMoving = false;
        };
        OnMove += (unit, position) =>
        {
            IsMoving = true;
            if (appearance != null)
            {
                appearance.OnMove(position, 1f);
            }
            if (View != null)
            {
                // Local avoidance runs only when the unit has a View.
                DoLocalAvoidance();
            }
        };
        navAgent = GetComponent<NavAgent>();

        // Routing the agent's stop into the unit's stop event means navigated walks also reset the
        // appearance and IsMoving.
        navAgent.onStop = () => onStop.Execute(this);
        navAgent.onMove += _pos =>
        {
            onMove.Execute(this, _pos);
            // MoveVector records the direction to the agent's next position before the step.
            // MoveTowards caps each frame at Time.deltaTime*speed: at speed 1 and 60 fps, that is
            // about 0.017 units.
            MoveVector = _pos - transform.position;
            transform.position = Vector3.MoveTowards(transform.position, _pos, Time.deltaTime*speed);
        };
    }

    public override bool Move(Vector3 _point)
    {
        // Without the navigator the base class moves the unit. Otherwise any current walk is
        // stopped first, so the base class and the agent do not both drive it.
        if (!MoveAroundWithNavigator)
        {
            return base.Move(_point);
        }
        StopWalking();
        IsMoving = true;
        return navAgent.MoveToPoint(_point);
    }

    public override bool Move(params Vector3[] _point)
    {
        if (!MoveAroundWithNavigator)
        {
            return base.Move(_point);
        }
        StopWalking();
        IsMoving = true;
        return navAgent.MoveToPoint(_point);
    }

    /// <summary>
    /// The stop event is raised here only when the agent reports it is not moving and IsMoving is
    /// still set. This avoids a stop event for a unit that was already still.
    /// </summary>
    public void Stop()
    {
        StopWalking();
        if (navAgent.IsMoving())
        {
            navAgent.Stop();
        }
        else
        {
            if (IsMoving)
            {
                onStop.Execute(this);
            }
        }
    }

    public override void StopWalking()
    {
        navAgent.Stop();
        base.StopWalking();
    }

    private void OnEnable()
    {
        if (IncludeInAvoidanceList)
        {
            Units.Add(this);
        }
        OnEnabled.Execute();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (IncludeInAvoidanceList)
        {
            Units.Remove(this);
        }
    }

    /// <summary>
    /// Static, so the list is shared by all TownUnits. Entries are added in OnEnable and removed in
    /// OnDisable.
    /// </summary>
    private static readonly List<Unit> Units = new List<Unit>(); 

    protected override List<Unit> GetOthers()
    {
        return Units;
    }

    protected override float GetSpeed()
    {
        return speed;
    }

    protected override float GetHalfSize()
    {
        // The avoidance half size is fixed at 1, whatever the collider size is.
        return 1f;
    }

    public override void Move(BezierPath _path)
    {
        // The flag is restored after the base path move, so following a path leaves the navigator
        // setting as it was.
        var savedMoveAround = MoveAroundWithNavigator;
        base.Move(_path);
        MoveAroundWithNavigator = savedMoveAround;
    }

    public override void MoveAround(UnitPath _pathData, BoxCollider _firstPoint = null)
    {
        // With neither path data nor a first point there is nowhere to walk.
        if (_firstPoint == null && (_pathData == null || _pathData.IsEmtpy())) return;
        IsMoving = true;
        // The agent first heads to a random point inside the first-point box, or else inside the
        // first element of the path.
        navAgent.MoveToPoint(_firstPoint != null
            ? _firstPoint.GetRandomPoint()
            : _pathData.GetFirst().GetRandomPoint());
        // With only a first point, the walk continues as a plain Move to another random point in
        // that box, instead of the base path walk.
        if (_pathData == null || _pathData.IsEmtpy())
        {
            Move(_firstPoint.GetRandomPoint());
            return;
        }
        base.MoveAround(_pathData, _firstPoint);
    }

    protected override void MoveStep(Transform _trans, Vector3 _destination, float _speed)
    {
        // The base class steps the transform only while the agent is idle, so the two never move
        // it in the same frame.
        if (!navAgent.IsMoving())
        {
            base.MoveStep(_trans, _destination, _speed);
        }
    }

    protected override void MoveStart(Vector3 _destination)
    {
        if (MoveAroundWithNavigator)
        {
            navAgent.MoveToPoint(_destination);
        }
        // The destination is treated as relative to the parent, so the parent's position (not its
        // rotation or scale) is added.
        if (Trans.parent != null)
        {
            onMove.Execute(this, Trans.parent.position + _destination);
        }
        else
            onMove.Execute(this, _destination);
    }

    protected override void MoveStop()
    {
        base.MoveStop();
        if (navAgent.IsMoving())
        {
            navAgent.Stop();
        }
    }
}
