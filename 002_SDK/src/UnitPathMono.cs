using UnityEngine;

/// <summary>
/// Holds a UnitPath in the scene (a yard's walking route).
/// </summary>
public class UnitPathMono : MonoBehaviour
{
	public UnitPath Path = new UnitPath();
}
