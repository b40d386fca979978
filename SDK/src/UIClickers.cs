/*
 * Builds the recipe panel for a clicker. The layout axis switches once there are more than two
 * entries. One recipe that has components shows its first component's required count next to the
 * player's stock of it. Every other entry shows the item's own icon and the player's stock. When
 * the target has a sawing icon, it replaces each item icon.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;

public class UIClickers : UIProduceInterface
{
    protected override void InitReciept(List<ItemCraftData> _reciept)
    {
        getRecieptItems.Clear();

        // Two entries fit on one axis; three or more switch the layout.
        SetAxis(_reciept.Count > 2);

        int reciepeIndex = -1;
        foreach (var component in _reciept)
        {
            var temp = RecieptItems.getElement(++reciepeIndex, true, true).GetComponent<DragItemPrefab>();

            var sprite = GetSawingIcon(target);

            // This branch applies only to a single recipe: it passes the first component's
            // required count and flags the entry with true, while the else branch omits the count
            // and passes false.
            if (component.Components.Count > 0 && _reciept.Count == 1)
            {
                var icon = component.Components.Count > 0 ? component.Components[0].Data.icon : component.Item.Data.icon;
                var id = component.Components.Count > 0 ? component.Components[0].id : component.Item.id;
                temp.Init(sprite ?? icon, target.EntityData.Category, component.Components[0].Count, Mimenia.SDK.Player.Current.Items.ItemCount(id), id, true);
            }
            else
            {
                var icon = component.Item.Data.icon;
                var id = component.Item.id;
                temp.Init(sprite ?? icon, target.EntityData.Category, Mimenia.SDK.Player.Current.Items.ItemCount(id), id, false);
            }
        }
    }
}
