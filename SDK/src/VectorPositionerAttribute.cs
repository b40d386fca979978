using System;
using UnityEngine;

/// <summary>
/// Edits a Vector3 field with a position handle in the scene view.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class VectorPositionerAttribute : PropertyAttribute
{
}
