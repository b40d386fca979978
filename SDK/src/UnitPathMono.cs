using UnityEngine;

// Holds a UnitPath in the scene (a yard's walking route).
public class UnitPathMono : MonoBehaviour
{
	public UnitPath Path = new UnitPath();
}
