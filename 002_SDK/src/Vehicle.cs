using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vehicle on a fixed path whose last point is home. Send drives it away (path backwards,
/// IsGoingBack); Summon drives it home (path forwards), where it is available and raises
/// onReturn. A sent vehicle comes back by itself ReturnDelay seconds later (negative: only when
/// summoned). The path is Path, or the positions of PathNodes when they are set.
/// </summary>
public class Vehicle : MonoBehaviour
{
	public bool available;
	public event Action onReturn;

	public BezierPath Path = new BezierPath();
	public Transform[] PathNodes = new Transform[0];
	public float Speed = 3f;
	public float ReturnDelay = 2f;
	public float WiggleAngle = 3f;
	public float TiltAngle = 10f;

	private Collider ownCollider;
	private Coroutine routine;
	private Action sendDone;
	private Action returnDone;
	private bool summonAfterSend;
	private bool wiggle = true;
	private bool tilt = true;

	public new Collider collider
	{
		get { return ownCollider != null ? ownCollider : (ownCollider = GetComponent<Collider>()); }
	}

	protected BezierPath path { get { return Path; } }

	public bool IsGoingBack { get; private set; }

	/// <summary>True while driving.</summary>
	public bool IsMoving { get { return routine != null; } }

	protected virtual void Awake()
	{
		if (PathNodes.Length > 0)
		{
			Path.Points.Clear();
			foreach (var node in PathNodes)
			{
				if (node != null) Path.Points.Add(node.position);
			}
		}
		if (collider == null) ownCollider = gameObject.AddComponent<BoxCollider>();
		// A new vehicle waits away from home until summoned.
		available = false;
		if (Path.count > 0) transform.position = Path[0];
	}

	protected virtual void Start()
	{
	}

	protected virtual bool UseOrientPath()
	{
		return true;
	}

	public void ToggleWiggle(bool _on)
	{
		wiggle = _on;
	}

	public void ToggleTilt(bool _on)
	{
		tilt = _on;
	}

	/// <summary>Drives away from home; ignored unless the vehicle is at home.</summary>
	public void Send(Action _done = null)
	{
		if (!available || routine != null) return;
		available = false;
		sendDone = _done;
		routine = StartCoroutine(Drive(true));
	}

	/// <summary>Brings the vehicle home; at home the callback runs at once.</summary>
	public void Summon(Action _done = null)
	{
		if (available && routine == null)
		{
			if (_done != null) _done();
			return;
		}
		returnDone += _done;
		if (routine != null)
		{
			// Already coming home, or comes back as soon as it has left.
			if (IsGoingBack) summonAfterSend = true;
			return;
		}
		routine = StartCoroutine(Drive(false));
	}

	/// <summary>Stops driving where the vehicle is, dropping the pending callbacks.</summary>
	protected void StopDriving()
	{
		if (routine != null) StopCoroutine(routine);
		routine = null;
		summonAfterSend = false;
	}

	private IEnumerator Drive(bool _back)
	{
		IsGoingBack = _back;
		var points = new List<Vector3>(Path.Points);
		var nodes = new List<Transform>(PathNodes);
		if (_back)
		{
			points.Reverse();
			nodes.Reverse();
		}
		yield return StartCoroutine(StartPathPrepareRoutine(nodes.ToArray()));
		PathBegin();
		var trans = transform;
		var baseRotation = trans.rotation;
		for (var i = 0; i < points.Count; i++)
		{
			var nodeRotation = i < nodes.Count && nodes[i] != null ? nodes[i].rotation : Quaternion.identity;
			while ((trans.position - points[i]).sqrMagnitude > 0.0001f)
			{
				var previous = trans.position;
				trans.position = Vector3.MoveTowards(previous, points[i], Speed * Time.deltaTime);
				OnMove(trans, previous, trans.position, nodeRotation);
				yield return null;
			}
		}
		if (!UseOrientPath()) trans.rotation = baseRotation;
		routine = null;
		PathDone();
	}

	/// <summary>Runs before the vehicle starts along the path (nodes in driving order).</summary>
	protected virtual IEnumerator StartPathPrepareRoutine(Transform[] _path)
	{
		yield break;
	}

	protected virtual void PathBegin()
	{
	}

	/// <summary>
	/// End of a drive: after leaving, IsGoingBack turns false and the return is scheduled; at
	/// home the vehicle becomes available and onReturn is raised.
	/// </summary>
	protected virtual void PathDone()
	{
		if (IsGoingBack)
		{
			IsGoingBack = false;
			var done = sendDone;
			sendDone = null;
			if (done != null) done();
			if (summonAfterSend || returnDone != null) StartCoroutine(ReturnLater(0f));
			else if (ReturnDelay >= 0f) StartCoroutine(ReturnLater(ReturnDelay));
			summonAfterSend = false;
			return;
		}
		available = true;
		var callbacks = returnDone;
		returnDone = null;
		if (onReturn != null) onReturn();
		if (callbacks != null) callbacks();
	}

	private IEnumerator ReturnLater(float _delay)
	{
		if (_delay > 0f) yield return new WaitForSeconds(_delay);
		if (!available && routine == null) routine = StartCoroutine(Drive(false));
	}

	/// <summary>Called for every step along the path.</summary>
	protected virtual void OnMove(Transform _trans, Vector3 _positionPrevious, Vector3 _positionCurrent, Quaternion _nodeRotation)
	{
		var step = _positionCurrent - _positionPrevious;
		var angles = Vector3.zero;
		if (UseOrientPath() && step.sqrMagnitude > 0.000001f)
			angles.y = Mathf.Atan2(step.x, step.z) * Mathf.Rad2Deg;
		if (tilt && Time.deltaTime > 0f) angles.z = -Mathf.Clamp(step.x / (Speed * Time.deltaTime), -1f, 1f) * TiltAngle;
		if (wiggle) angles.z += Mathf.Sin(Time.time * 10f) * WiggleAngle;
		if (UseOrientPath() || tilt || wiggle) _trans.rotation = _nodeRotation * Quaternion.Euler(angles);
	}
}
