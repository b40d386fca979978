/*
 * Update moves the unit along route, and MoveStart and MoveStop set IsMoving and notify the
 * appearance and listeners. Wandering is a coroutine that feeds one point at a time into the same
 * route whenever the unit is idle and not paused. Every explicit Move or StopWalking cancels
 * wandering first. Subclasses shape motion through MoveStep, GetSpeed, GetHalfSize and GetOthers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Walks its transform through points at GetSpeed() units/s (a MoveStep a frame); MoveAround/MoveAroundGlobal keep it
// wandering. OnMove: heading for a point; OnStop: the walk ended or was stopped.
public class Unit : MonoBehaviour
{
	public UnitAppearance appearance;
	public Transform appearanceNode;
	[SerializeField] protected GameObject appearancePrefab;

	protected Action<Unit> onStop;
	protected Action<Unit, Vector3> onMove;

	public event Action<Unit> OnStop
	{
		add { onStop += value; }
		remove { onStop -= value; }
	}

	public event Action<Unit, Vector3> OnMove
	{
		add { onMove += value; }
		remove { onMove -= value; }
	}

	/// <summary>
	/// Points still to walk; routeIndex is the one being approached, and an empty route makes
	/// Update do nothing.
	/// </summary>
	private readonly List<Vector3> route = new List<Vector3>();
	private int routeIndex;
	/// <summary>
	/// Time.time until which Update and Wander hold still; a pause leaves IsMoving unchanged.
	/// </summary>
	private float pauseUntil;
	private Coroutine wander;

	public bool IsMoving { get; protected set; }
	protected Vector3 MoveVector { get; set; }
	protected Transform Trans => transform;

	// the view of the entity the unit belongs to
	public EntityView View
	{
		get
		{
			var view = GetComponentInParent<EntityView>();
			// Null unless a parent EntityView exists and has an Entity.
			return view != null && view.Entity != null ? view : null;
		}
	}

	protected virtual void Awake()
	{
		if (appearance == null) appearance = GetComponentInChildren<UnitAppearance>();
	}

	protected virtual void OnDisable()
	{
		// Drops the route and the wander handle and clears IsMoving without raising OnStop.
		route.Clear();
		wander = null;
		IsMoving = false;
	}

	// after a pool spawn
	public void InitManual()
	{
		StopWander();
		route.Clear();
		// A reused unit must not keep an earlier pause.
		pauseUntil = 0f;
		IsMoving = false;
	}

	protected void SetupAppearance()
	{
		appearance = Instantiate(appearancePrefab, appearanceNode != null ? appearanceNode : Trans).GetComponent<UnitAppearance>();
	}

	public virtual bool Move(Vector3 _point)
	{
		StopWander();
		return SetRoute(_point);
	}

	public virtual bool Move(params Vector3[] _points)
	{
		StopWander();
		return SetRoute(_points);
	}

	public virtual void Move(BezierPath _path)
	{
		Move(_path.Points.ToArray());
	}

	private bool SetRoute(params Vector3[] _points)
	{
		// Null or empty points return false and keep the current route.
		if (_points == null || _points.Length == 0) return false;
		route.Clear();
		route.AddRange(_points);
		routeIndex = 0;
		MoveStart(route[0]);
		return true;
	}

	public virtual void StopWalking()
	{
		StopWander();
		var walking = route.Count > 0;
		route.Clear();
		routeIndex = 0;
		// OnStop is raised only if the unit had a route or was moving.
		if (walking || IsMoving) MoveStop();
	}

	public void Pause(float _seconds)
	{
		pauseUntil = Time.time + _seconds;
	}

	// through the path's boxes in turn, from _firstPoint, again and again
	public virtual void MoveAround(UnitPath _path, BoxCollider _firstPoint = null)
	{
		// A _firstPoint not in the path gives IndexOf -1, so the walk starts at the first box. The
		// index wraps with modulo, and a null box yields the current position.
		var index = _firstPoint != null ? Mathf.Max(0, _path.Points.IndexOf(_firstPoint)) : 0;
		StartWander(() =>
		{
			var box = _path.Points[index % _path.Points.Count];
			index++;
			return box != null ? box.GetRandomPoint() : Trans.position;
		});
	}

	public void MoveAroundGlobal(Vector3 _center, Vector2 _size)
	{
		StartWander(() => _center.SetY(Trans.position.y) + new Vector3(_size.x * 0.5f, 0f, _size.y * 0.5f).RandomXZ(-1f, 1f));
	}

	private void StartWander(Func<Vector3> _next)
	{
		StopWander();
		// StartCoroutine cannot run on an inactive or disabled object, so wandering then stays
		// off.
		if (isActiveAndEnabled) wander = StartCoroutine(Wander(_next));
	}

	private void StopWander()
	{
		if (wander != null) StopCoroutine(wander);
		wander = null;
	}

	private IEnumerator Wander(Func<Vector3> _next)
	{
		while (true)
		{
			while (IsMoving || Time.time < pauseUntil) yield return null;
			// Each cycle waits until the unit is idle and unpaused, walks to the next point, and
			// rests 0.5 to 2 seconds after arriving.
			SetRoute(_next());
			yield return null;
			while (IsMoving || Time.time < pauseUntil) yield return null;
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
		}
	}

	private void Update()
	{
		if (route.Count == 0 || Time.time < pauseUntil) return;
		var destination = route[routeIndex];
		MoveStep(Trans, destination, GetSpeed());
		var delta = Trans.position - destination;
		delta.y = 0f;
		// Arrival is tested on X and Z only, within 0.01 units (0.0001 squared), so height never
		// blocks it.
		if (delta.sqrMagnitude > 0.0001f) return;
		routeIndex++;
		if (routeIndex < route.Count)
		{
			// Each further point raises OnMove again; OnStop follows only the last point.
			MoveStart(route[routeIndex]);
			return;
		}
		route.Clear();
		routeIndex = 0;
		MoveStop();
	}

	protected virtual void MoveStep(Transform _trans, Vector3 _destination, float _speed)
	{
		var position = _trans.position;
		// MoveTowards never passes the destination; at speed 1 and 60 frames per second a step is
		// about 0.0167 units.
		var next = Vector3.MoveTowards(position, _destination, _speed * Time.deltaTime);
		MoveVector = next - position;
		_trans.position = next;
	}

	protected virtual void MoveStart(Vector3 _destination)
	{
		IsMoving = true;
		if (appearance != null) appearance.OnMove(_destination, 1f);
		onMove.Execute(this, _destination);
	}

	protected virtual void MoveStop()
	{
		IsMoving = false;
		MoveVector = Vector3.zero;
		if (appearance != null) appearance.OnStop();
		onStop.Execute(this);
	}

	// pushes the unit out of the others' half sizes
	protected void DoLocalAvoidance()
	{
		var others = GetOthers();
		if (others == null) return;
		var position = Trans.position;
		var half = GetHalfSize();
		foreach (var other in others)
		{
			if (other == null || other == this) continue;
			var away = position - other.Trans.position;
			away.y = 0f;
			var distance = away.magnitude;
			var min = half + other.GetHalfSize();
			// Moves this unit away by half the overlap. With half sizes 0.5 and 0.5 at distance
			// 0.6, the overlap is 0.4 and the unit moves 0.2. Units at the same spot have no
			// direction and are left alone.
			if (distance > 0.0001f && distance < min) position += away / distance * ((min - distance) * 0.5f);
		}
		Trans.position = position;
	}

	protected virtual List<Unit> GetOthers()
	{
		// With no others, DoLocalAvoidance returns without moving.
		return null;
	}

	protected virtual float GetSpeed()
	{
		return 1f;
	}

	protected virtual float GetHalfSize()
	{
		return 0.5f;
	}
}
