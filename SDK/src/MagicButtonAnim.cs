/*
 * Shows the first sprite on ShopImage when IsCurrent is true and the second otherwise, and does
 * nothing when the array is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicButtonAnim : MonoBehaviour {

    public Image ShopImage;
    public Sprite[] sprites = new Sprite[2];
	
    public void SetSprite(bool IsCurrent)
    {
        if (sprites.Length < 1)
            return;
        ShopImage.sprite = IsCurrent ? sprites[0] : sprites[1];
    }

}
