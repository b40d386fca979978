using System;
using System.Collections;
using UnityEngine;

// A vehicle on Path (in its parent's space) whose last point is home. Send drives it away (path backwards, IsGoingBack), Summon home, where
// it is available and raises onReturn. A sent vehicle comes back by itself after ReturnDelay s (negative: when summoned).
public class Vehicle : MonoBehaviour
{
	public bool available;
	public event Action onReturn;

	public BezierPath Path = new BezierPath();
	public float Speed = 3f;
	public float ReturnDelay = 2f;

	private Coroutine routine;
	private Action sendDone;
	private Action returnDone;
	private bool wiggle = true;
	private bool tilt = true;

	public Collider collider => GetComponent<Collider>();

	protected BezierPath path => Path;

	public bool IsGoingBack { get; private set; }

	protected virtual void Awake()
	{
		if (collider == null) gameObject.AddComponent<BoxCollider>();
		// the path lies in the view that holds the vehicle
		Path.Origin = transform.parent;
		// a new vehicle waits away from home until summoned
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

	// only from home
	public void Send(Action _done = null)
	{
		if (!available || routine != null) return;
		available = false;
		sendDone = _done;
		routine = StartCoroutine(Drive(true));
	}

	// at home the callback runs at once; while leaving, the vehicle turns back when it is gone
	public void Summon(Action _done = null)
	{
		if (available && routine == null)
		{
			_done.Execute();
			return;
		}
		returnDone += _done ?? delegate { };
		if (routine == null) routine = StartCoroutine(Drive(false));
	}

	protected void StopDriving()
	{
		if (routine != null) StopCoroutine(routine);
		routine = null;
	}

	private IEnumerator Drive(bool _back)
	{
		IsGoingBack = _back;
		yield return StartCoroutine(StartPathPrepareRoutine(new Transform[0]));
		PathBegin();
		var rotation = transform.rotation;
		for (var i = 0; i < Path.count; i++)
		{
			var point = Path[_back ? Path.count - 1 - i : i];
			while ((transform.position - point).sqrMagnitude > 0.0001f)
			{
				var previous = transform.position;
				transform.position = Vector3.MoveTowards(previous, point, Speed * Time.deltaTime);
				OnMove(transform, previous, transform.position, Quaternion.identity);
				yield return null;
			}
		}
		if (!UseOrientPath()) transform.rotation = rotation;
		routine = null;
		PathDone();
	}

	protected virtual IEnumerator StartPathPrepareRoutine(Transform[] _path)
	{
		yield break;
	}

	protected virtual void PathBegin()
	{
	}

	// gone: IsGoingBack turns false and the return is planned; home: available, onReturn
	protected virtual void PathDone()
	{
		if (IsGoingBack)
		{
			IsGoingBack = false;
			var done = sendDone;
			sendDone = null;
			done.Execute();
			if (returnDone != null || ReturnDelay >= 0f) StartCoroutine(ReturnLater(returnDone != null ? 0f : ReturnDelay));
			return;
		}
		available = true;
		var callbacks = returnDone;
		returnDone = null;
		onReturn.Execute();
		callbacks.Execute();
	}

	private IEnumerator ReturnLater(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		if (!available && routine == null) routine = StartCoroutine(Drive(false));
	}

	protected virtual void OnMove(Transform _trans, Vector3 _positionPrevious, Vector3 _positionCurrent, Quaternion _nodeRotation)
	{
		var step = _positionCurrent - _positionPrevious;
		var angles = Vector3.zero;
		if (UseOrientPath() && step.sqrMagnitude > 0f) angles.y = Mathf.Atan2(step.x, step.z) * Mathf.Rad2Deg;
		if (tilt && Time.deltaTime > 0f) angles.z = -Mathf.Clamp(step.x / (Speed * Time.deltaTime), -1f, 1f) * 10f;
		if (wiggle) angles.z += Mathf.Sin(Time.time * 10f) * 3f;
		if (UseOrientPath() || tilt || wiggle) _trans.rotation = _nodeRotation * Quaternion.Euler(angles);
	}
}
