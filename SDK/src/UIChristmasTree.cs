/*
 * Drives the feed window for a decoration tree. Recipes come from the target job settings. Each
 * recipe item is draggable only while the player owns some. A drop counts only on a targeted tree
 * not already used in this window, and it applies the recipe's decoration. Opening the window
 * animates the progress bar from 0 to the tree's completion percentage.
 */
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.ReferencedData;
using Mimenia.SDK.Resources;
using UnityEngine;
using UnityEngine.UI;
using Reward = Mimenia.SDK.Resources.Reward;

public class UIChristmasTree : UIFeedBase
{
    public UIOrderRewardProgress Progressbar;

    protected override bool DragHandle(GameObject _mouseObject, int _reciepeId)
    {
        EntityView view = _mouseObject.GetComponent<EntityView>();
        if (view == null)
        {
            return false;
        }

        EntityChristmasTree tree = view.Entity as EntityChristmasTree;
        // Rejects trees outside the targets and trees already collected, so each tree takes one
        // decoration.
        if (tree == null || !targets.Contains(tree) || IsInCollectedItem(tree))
        {
            return false;
        }

        tree.UseDecoration(_reciepeId);
        AddInCollectedItem(tree);
        return true;
    }

    protected override void SetUIInfo(ref FeedUIResult _info)
    {
        _info.Receipes = targetJob.Settings.RecipeList;
    }

    protected override void InitReciept(List<ItemCraftData> _reciept)
    {
        getRecieptItems.Clear();
        HorizontalLayoutGroup group = RecieptItems.GetComponent<HorizontalLayoutGroup>();
        // More than two items are left-aligned; fewer are centered.
        group.childAlignment = _reciept.Count > 2 ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;

        // Starts at -1 so the first ++i selects element 0.
        int i = -1;

        foreach (ItemCraftData receipe in _reciept)
        {
            ReceipeItem item = RecieptItems.getElement(++i).GetComponent<ReceipeItem>();
            int _itemId = receipe.Item.id;
            item.Init(receipe.Item.Data.icon, EntityCategory.Animal, true, true, _itemId,true);
            item.receipeCraftData = receipe;
            // Items the player has none of cannot be dragged.
            item.Draggable = Player.Current.Items.ItemCount(_itemId) > 0;
        }
    }

    public override bool Open(EntityBase _entity)
    {
        EntityChristmasTree tree = _entity as EntityChristmasTree;

        // Only tree entities open this window.
        if (tree == null) return false;

        if (base.Open(_entity))
        {
            Progressbar.FillAnimated(0, tree.CompletePercentage);

            return true;
        }

        return false;
    }
}
