using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A walking unit: Move walks its transform through points at GetSpeed() units per second (one
/// MoveStep a frame), MoveAround/MoveAroundGlobal keep it wandering. OnMove is raised when it
/// heads for a point, OnStop when the walk ends or is stopped.
/// </summary>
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

	private readonly List<Vector3> route = new List<Vector3>();
	private int routeIndex;
	private float pauseUntil;
	private Coroutine wander;
	private Transform trans;

	public bool IsMoving { get; protected set; }
	protected Vector3 MoveVector { get; set; }
	protected Transform Trans { get { return trans != null ? trans : (trans = transform); } }

	/// <summary>The entity view the unit belongs to, while it is bound to an entity.</summary>
	public EntityView View
	{
		get
		{
			var view = GetComponentInParent<EntityView>();
			return view != null && view.Entity != null ? view : null;
		}
	}

	protected virtual void Awake()
	{
		trans = transform;
		if (appearance == null && appearanceNode != null) appearance = appearanceNode.GetComponent<UnitAppearance>();
		if (appearance == null) appearance = GetComponentInChildren<UnitAppearance>();
	}

	protected virtual void OnDisable()
	{
		route.Clear();
		wander = null;
		IsMoving = false;
	}

	/// <summary>Resets the unit after it was taken from a pool.</summary>
	public void InitManual()
	{
		StopWander();
		route.Clear();
		routeIndex = 0;
		pauseUntil = 0f;
		IsMoving = false;
		if (appearance == null && appearanceNode != null) appearance = appearanceNode.GetComponent<UnitAppearance>();
		if (appearance == null && appearancePrefab != null) SetupAppearance();
	}

	protected void SetupAppearance()
	{
		var node = appearanceNode != null ? appearanceNode : Trans;
		var go = Instantiate(appearancePrefab, node);
		appearance = go.GetComponent<UnitAppearance>();
		if (appearance == null) appearance = go.AddComponent<UnitAppearance>();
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
		if (_path == null) return;
		Move(_path.Points.ToArray());
	}

	private bool SetRoute(params Vector3[] _points)
	{
		if (_points == null || _points.Length == 0) return false;
		route.Clear();
		route.AddRange(_points);
		routeIndex = 0;
		MoveStart(route[0]);
		return true;
	}

	/// <summary>Ends the walk (and any wandering); raises OnStop if the unit was walking.</summary>
	public virtual void StopWalking()
	{
		StopWander();
		var walking = route.Count > 0;
		route.Clear();
		routeIndex = 0;
		if (walking || IsMoving) MoveStop();
	}

	/// <summary>Holds the unit in place for the given seconds.</summary>
	public void Pause(float _seconds)
	{
		pauseUntil = Time.time + _seconds;
	}

	/// <summary>Walks through the path's boxes in turn, starting at _firstPoint if given, again and again.</summary>
	public virtual void MoveAround(UnitPath _path, BoxCollider _firstPoint = null)
	{
		if (_path == null || _path.IsEmtpy()) return;
		var index = _firstPoint != null ? Mathf.Max(0, _path.Points.IndexOf(_firstPoint)) : 0;
		StartWander(() =>
		{
			var box = _path.Points[index % _path.Points.Count];
			index++;
			return box != null ? box.GetRandomPoint() : Trans.position;
		});
	}

	/// <summary>Wanders between random points of the rectangle (x/z size) around center.</summary>
	public void MoveAroundGlobal(Vector3 _center, Vector2 _size)
	{
		StartWander(() => _center + new Vector3(_size.x * 0.5f, 0f, _size.y * 0.5f).RandomXZ(-1f, 1f));
	}

	private void StartWander(Func<Vector3> _next)
	{
		StopWander();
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
		if (delta.sqrMagnitude > 0.0001f) return;
		routeIndex++;
		if (routeIndex < route.Count)
		{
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
		var next = Vector3.MoveTowards(position, _destination, _speed * Time.deltaTime);
		MoveVector = next - position;
		_trans.position = next;
	}

	/// <summary>The unit heads for the next point.</summary>
	protected virtual void MoveStart(Vector3 _destination)
	{
		IsMoving = true;
		if (appearance != null) appearance.OnMove(_destination, 1f);
		onMove.Execute(this, _destination);
	}

	/// <summary>The walk is over.</summary>
	protected virtual void MoveStop()
	{
		IsMoving = false;
		MoveVector = Vector3.zero;
		if (appearance != null) appearance.OnStop();
		onStop.Execute(this);
	}

	/// <summary>Pushes the unit out of the others' half sizes.</summary>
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
			if (distance > 0.0001f && distance < min) position += away / distance * ((min - distance) * 0.5f);
		}
		Trans.position = position;
	}

	protected virtual List<Unit> GetOthers()
	{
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
