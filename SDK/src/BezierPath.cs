using System;
using System.Collections.Generic;
using UnityEngine;

// A path through points, walked by units and vehicles from the first to the last: world points, or points in
// Origin's space when it is set (a vehicle's path goes where its entity's view stands).
[Serializable]
public class BezierPath
{
	public List<Vector3> Points = new List<Vector3>();

	[NonSerialized]
	public Transform Origin;

	public int count { get { return Points.Count; } }

	// The point at the index clamped to the path, in the world; zero for an empty path.
	public Vector3 this[int _index]
	{
		get
		{
			var point = Points.Count == 0 ? Vector3.zero : Points[Mathf.Clamp(_index, 0, Points.Count - 1)];
			return Origin != null ? Origin.TransformPoint(point) : point;
		}
	}
}
