/*
 * A queue slot cell with two modes: the price overload makes it a buy button that calls the given
 * action, and the sprite overload hides that button and shows the sprite, or the empty label when
 * given null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : GUIItem
{
    [SerializeField]
    private Text emptyText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Image image;

    [SerializeField]
    private Button OpenClotButton;

    public void Init(Action onClick, int price)
    {
        OpenClotButton.onClick.RemoveAllListeners();
        OpenClotButton.onClick.AddListener(() => { onClick(); });
        OpenClotButton.gameObject.SetActive(true);
        priceText.text = price.ToString();
        emptyText.enabled = false;
        image.enabled = false;
    }

    public void Init(Sprite currentSprite = null)
    {
        OpenClotButton.gameObject.SetActive(false);
        var empty = currentSprite == null;
        emptyText.enabled = empty;
        image.enabled = !empty;
        if (!empty) image.sprite = currentSprite;
    }
}
