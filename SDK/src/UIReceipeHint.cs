/*
 * A recipe hint popup placed beside the pointer. Init opens it and fills the title, description,
 * craft time, component items and how many of the result the player owns. OnOpen moves it to the
 * top of its siblings and positions it. A click on the popup closes it, and OnClose clears the
 * component list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.GUI;
using Mimenia.SDK.GUI.Hint;
using Mimenia.SDK.Tools;

public class UIReceipeHint : WindowBase, IPointerClickHandler
{
    [SerializeField]
    protected Text titleText;
    [SerializeField]
    protected Text descriptionText;
    [SerializeField]
    protected RectTransform hintTransform;
    [SerializeField]
    private Transform hintBG;
    [SerializeField]
    protected GUIList componentsItems;
    [SerializeField]
    protected Text countText;
    [SerializeField]
    protected Text timeText;
    [SerializeField]
    protected GameObject timePanel;


    private Canvas _myCanvas;

    public override void OnClose()
    {
        componentsItems.Clear();
        base.OnClose();
    }

    protected override void Awake()
    {
        // The main interface's canvas is taken here, and SetPosition uses it to convert pointer
        // coordinates.
        _myCanvas = UIMainInterface.MainInterface.myCanvas;
        base.Awake();
    }


    public void SetPosition()
    {
        Vector2 viewportPosition; 
        // The pointer's screen position becomes a canvas-local point, then a world point.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_myCanvas.transform as RectTransform, Input.mousePosition, _myCanvas.worldCamera, out viewportPosition);
        viewportPosition = _myCanvas.transform.TransformPoint(viewportPosition);

        // A pivot x of -0.25 puts the hint to the right of a point left of x = -4, and 1.25 puts
        // it to the left otherwise; pivot y is 0.5 below y = 3 and 0.7 at 3 and above.
        float pX = viewportPosition.x < -4 ? -0.25f : 1.25f;
        float pY = viewportPosition.y < 3 ? 0.5f : 0.7f;
        hintTransform.pivot = new Vector2(pX, pY);
        hintTransform.transform.localPosition = viewportPosition;
    }

    internal void Init(ItemCraftData receipe)
    {
        // A null recipe leaves the hint untouched; the description is passed as null, so it stays
        // hidden.
        if (receipe == null) return;
        Init(receipe.Item.id, receipe.Item.name.CapitalLocalize(), null, receipe.Time, receipe.Components);
    }

    internal void Init(int _itemId, string _title, string _description, int _time, IList<Item> _items, bool _hideOwned = false)
    {
        Open();
        // Empty or null title and description texts are disabled rather than shown blank.
        titleText.enabled = !string.IsNullOrEmpty(_title);
        if (titleText.enabled)
        {
            titleText.text = _title;
        }
        descriptionText.enabled = !string.IsNullOrEmpty(_description);
        if (descriptionText.enabled)
        {
            descriptionText.text = _description;
        }

        // The time panel shows only for a positive craft time.
        timePanel.SetActive(_time > 0);
        timeText.text = Clocks.SecToTime(_time);

        componentsItems.Clear();
        {
            var i = 0;
            foreach (var item in _items)
            {
                var itemPrefab = componentsItems.getElement(i++) as ItemPrefab;
                // Coins, or every item when _hideOwned is set, show just the required count; other
                // items use the item overload of Init.
                if (item.id == Player.Current.Items.Coins.id || _hideOwned)
                {
                    itemPrefab.Init(item.id, item.Count.ToString());
                }
                else
                {
                    itemPrefab.Init(item);
                }
            }
        }

        countText.text = Player.Current.Items.ItemCount(_itemId).ToString();
    }

    public override void OnOpen()
    {
        transform.SetAsLastSibling();
        SetPosition();
        transform.position = hintTransform.localPosition;
        base.OnOpen();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Close();
    }
}
