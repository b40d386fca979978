using System;
using System.Collections.Generic;
using UnityEngine;

// Waypoint boxes a unit walks through in order, to a random point of each.
[Serializable]
public class UnitPath
{
	public List<BoxCollider> Points = new List<BoxCollider>();

	public BoxCollider GetFirst()
	{
		return Points.Count > 0 ? Points[0] : null;
	}

	public bool IsEmtpy()
	{
		return Points.Count == 0;
	}
}
