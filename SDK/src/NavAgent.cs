using System;
using System.Collections.Generic;
using UnityEngine;

// Route follower for units: each frame while moving it reports the point to step toward (onMove); the owner moves the
// transform. It passes the route's points in turn and raises onStop when it arrives or is stopped. Routes are
// straight lines between the points.
public class NavAgent : MonoBehaviour
{
	public Action onStop;
	public Action<Vector3> onMove;

	private readonly List<Vector3> route = new List<Vector3>();
	private int index;
	private bool moving;

	public bool MoveToPoint(Vector3 _point)
	{
		return MoveToPoint(new[] { _point });
	}

	public bool MoveToPoint(params Vector3[] _points)
	{
		if (_points == null || _points.Length == 0) return false;
		route.Clear();
		route.AddRange(_points);
		index = 0;
		moving = true;
		return true;
	}

	public bool IsMoving()
	{
		return moving;
	}

	public void Stop()
	{
		if (!moving) return;
		moving = false;
		route.Clear();
		if (onStop != null) onStop();
	}

	private void Update()
	{
		if (!moving) return;
		var delta = transform.position - route[index];
		delta.y = 0f;
		if (delta.sqrMagnitude <= 0.0001f && ++index >= route.Count)
		{
			Stop();
			return;
		}
		if (onMove != null) onMove(route[index]);
	}

	private void OnDisable()
	{
		moving = false;
		route.Clear();
	}
}
