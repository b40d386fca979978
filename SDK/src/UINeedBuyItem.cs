/*
 * Need-item window whose rows are buy prefabs; the OK button looks active only when the player
 * owns enough of every listed item.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;

using UnityEngine.UI;

public class UINeedBuyItem : UINeedItem
{

    public override void SetItems(IList<Item> items)
    {
        if (!IsOpened)
        {
            Open();
        }

        int index = 0;
        itemsList.Clear();
        // Each row's callback reruns SetItems with the same list, rebuilding the rows and
        // rechecking the button.
        foreach (Item item in items)
        {
            (itemsList.getElement(index++) as BuyItemPrefab).Init(item, () => SetItems(items));
        }
        CheckButtonActive(items);
    }

    protected void CheckButtonActive(IList<Item> items)
    {
        bool isActive = true;
        foreach (Item item in items)
        {
            int needCount = item.Count;
            int playerCount = Player.Current.Items.ItemCount(item.id);
            // Needing 3 with 2 owned makes it false for good; an empty list leaves it true.
            isActive &= needCount <= playerCount;
        }


        okButton.GetComponent<SpriteToggle>().Active = isActive;

    }
}
