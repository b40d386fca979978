using UnityEngine;

// Shows one sprite (e.g. the item a tourist wants) on a renderer of its object.
public class SpriteSetter : MonoBehaviour
{
	public SpriteRenderer Target;

	public void Set(Sprite _sprite)
	{
		if (Target == null) Target = GetComponentInChildren<SpriteRenderer>(true);
		if (Target == null) return;
		Target.sprite = _sprite;
		Target.enabled = _sprite != null;
	}
}
