using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the on or off sprite on the image of the button it sits on.
/// </summary>
[RequireComponent(typeof(Image), typeof(Button))]
public class SpriteToggle : MonoBehaviour
{
	[SerializeField]
	private Sprite onSprite;
	[SerializeField]
	private Sprite offSprite;

	private bool active;

	public bool Active
	{
		get { return active; }
		set
		{
			active = value;
			GetComponent<Image>().sprite = value ? onSprite : offSprite;
		}
	}
}
