using System;
using UnityEngine;

/// <summary>
/// Hides a field in the inspector while the game plays.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class HideInPlayAttribute : PropertyAttribute
{
}
