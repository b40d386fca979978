using UnityEngine;

/// <summary>
/// Base of the cells that GUIList and GroupLayoutPool hold: the colours for enough / not enough
/// and the cell's position in its list.
/// </summary>
public class GUIItem : MonoBehaviour
{
	public Color GoodColor = new Color(0.2f, 0.8f, 0.2f, 1f);
	public Color BadColor = new Color(0.9f, 0.2f, 0.2f, 1f);

	[HideInInspector]
	public int index;
}
