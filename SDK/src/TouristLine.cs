/*
 * Holds inspector-assigned references for one tourist row: name and status texts, an avatar image,
 * and two task icons, each paired with a status image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouristLine : MonoBehaviour
{
	[SerializeField]
	private Text touristName;
	[SerializeField]
	private Text touristStatus;
	[SerializeField]
	private Image touristAvatar;
	[SerializeField]
	private Image touristTaskFirst;
	[SerializeField]
	private Image touristTaskFirstStatus;
	[SerializeField]
	private Image touristTaskSecond;
	[SerializeField]
	private Image touristTaskSecondStatus;

	public void Init ()
	{

	}
}
