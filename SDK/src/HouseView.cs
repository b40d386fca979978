/*
 * Applies an entity's sprite to a renderer and can mirror it horizontally. An EntityBuilder shows
 * the icon of the entity it is building.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;

public class HouseView : MonoBehaviour, IEntityView
{
	[SerializeField]
	private SpriteRenderer TargetImage;

	public void SetImage(Sprite _sprite)
	{
		if (this.TargetImage != null)
		{
			this.TargetImage.sprite = _sprite;
		}
	}

	public void SetFlip(bool _isFlipped)
	{
		if (this.TargetImage != null)
		{
			// A negative X scale mirrors the image around its pivot.
			this.TargetImage.transform.localScale = _isFlipped ? new Vector3(-1f, 1f, 1f) : Vector3.one;
		}
	}

	#region Implementation of IEntityView
	public void Init(EntityBase _base, EntityData _data)
	{
		if (!(_base is EntityBuilder))
		{
			this.SetImage(_data.icon);
		}
		else
		{
			this.SetImage(((EntityBuilder) _base).Entity.icon);
		}
	}
	#endregion
}
