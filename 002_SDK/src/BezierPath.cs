using System;
using System.Collections.Generic;
using UnityEngine;

// A path through world points, walked by units and vehicles from the first to the last.
[Serializable]
public class BezierPath
{
	public List<Vector3> Points = new List<Vector3>();

	public int count { get { return Points.Count; } }

	// The point at the index clamped to the path; zero for an empty path.
	public Vector3 this[int _index]
	{
		get { return Points.Count == 0 ? Vector3.zero : Points[Mathf.Clamp(_index, 0, Points.Count - 1)]; }
	}
}
