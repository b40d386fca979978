/*
 * Lets the player clear garbage entities of one category by dragging onto them. SetTargets puts
 * the clicked entity first and the rest of its category after it, and SetUIInfo caches the id of
 * the item that entity requires. A drop collects the garbage under the cursor if it is not yet
 * collected and needs that same item. The first drop must land on the clicked entity, and later
 * drops may hit any match. If collecting fails, payment of one required item is requested and the
 * collection finishes in its callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;

public class UIGarbageInterface : UIFeedBase
{
    public bool IsQuestRequired;
    public QuestData QuestRequired;
    public StringLocale OnBlockedMessage;

    private bool isFirst = false;
    private int itemId;

    protected override bool DragHandle(GameObject _mouseObject, int _reciepeId)
    {
        var entity = CheckGarbage(_mouseObject);
        // While isFirst holds, a drop on any entity other than the clicked one is rejected.
        if (isFirst && entity != null)
        {
            if (target != entity)
            {
                return false;
            }
        }
        if (entity != null)
        {
            isFirst = false;
            HidePanelAndItems();
            // Collect(false) returning false sends this entity down the payment path for one
            // ItemRequired. Only after that payment succeeds is the entity recorded and collected
            // with Collect(true). The window closes right away and true is returned.
            if (!entity.Collect(false))
            {
                Payment.Pay(new List<Item> { new Item(entity.ItemRequired, 1) }, () =>
                {
                    AddInCollectedItem(entity);
                    entity.Collect(true);
                });

                this.Close();
                return true;
            }
            // A direct collect is recorded so CheckGarbage skips this entity on later drops, and
            // false is returned.
            AddInCollectedItem(entity);
        }
        return false;
    }
    protected override void InitReciept(List<ItemCraftData> _reciept)
    {
        int reciepeIndex = -1;

        foreach (var component in _reciept)
        {
            var temp = RecieptItems.getElement(++reciepeIndex, true, true).GetComponent<ReceipeItem>();

            var sprite = GetSawingIcon(target);
            Debug.Log(sprite);


            temp.ActiveBG(true);

            int id;
            Sprite icon;
            // A recipe with components is shown by its first component, otherwise by the crafted
            // item itself.
            if (component.Components.Count > 0)
            {
                icon = component.Components[0].Data.icon;
                id = component.Components[0].id;
            }
            else
            {
                icon = component.Item.Data.icon;
                id = component.Item.id;
            }

            temp.Init(sprite ?? icon, target, component, true, id);
        }
    }

    private EntityGarbage CheckGarbage(GameObject _object)
    {
        foreach (EntityBase target in targets)
        {
            // Casts every target, so all entities in the category are expected to be
            // EntityGarbage.
            var entity = (EntityGarbage)target;
            if (!IsInCollectedItem(target))
            {
                if (target.ViewObject != null && target.ViewGameObject == _object)
                {
                    // Only garbage needing the same item as the first target matches, since itemId
                    // comes from SetUIInfo.
                    if (itemId == entity.ItemRequired.id)
                    {
                        return entity;
                    }
                }
            }
        }
        return null;
    }

    protected override void SetTargets(Mimenia.SDK.Entities.EntityBase _entity)
    {
        var entities = Mimenia.SDK.Player.Current.Entities.GetEntities(_entity.EntityData.Category);

        // The array is sized before _entity is removed from the list. With four garbage entities
        // in the category, including the clicked one, the array gets 4 slots: the clicked entity
        // takes slot 0 and the remaining 3 fill slots 1 to 3.
        targets = new Mimenia.SDK.Entities.EntityBase[entities.Count];
        entities.Remove(_entity);
        targets[0] = _entity;

        for (int i = 0, length = entities.Count; i < length; i++)
        {
            targets[i + 1] = entities[i];
        }

        isFirst = true;
    }
    protected override void SetUIInfo(ref FeedUIResult _info)
    {
        var garbage = (EntityGarbage)target;

        // Cached for CheckGarbage, which only accepts drops on garbage requiring this same item
        // id.
        itemId = garbage.ItemRequired.id;
        _info.Receipes = new List<Mimenia.SDK.ItemCraftData> { new Mimenia.SDK.ItemCraftData(garbage.ItemRequired) };
        ShowPanel();
    }
}
