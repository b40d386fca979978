/*
 * Adds items to the player or takes them away. The visual origin is the first entity target with a
 * view object, or otherwise the first non-null UI target. The step completes in the same call.
 */
using UnityEngine;
using System;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;

using Mimenia.SDK.Items;

public class TutorialActionGiveItem : TutorialAction
{
    public const string Name = "Player/Items";

    [Tooltip("Если истина - предметы добавятся игроку. Ложь - отнимутся")]
    public bool AddMode = true;

    [Tooltip("Предметы. Игнорируются любые ограничения или нехватка")]
    public Item[] Items = new Item[1];

    /// <summary>
    /// Passed to AddItems as it stands; nothing in this file assigns it.
    /// </summary>
    DisplayType Display;

    protected override void Begin()
    {
        GameObject fromCoord = null;

        foreach (var t in Owner.Targets)
            if (t != null && t.ViewObject != null)
            {
                fromCoord = t.ViewGameObject;
                break; 
            }

        // UI targets are only a fallback. fromCoord can remain null when neither list yields an
        // object.
        if(fromCoord == null)
        foreach (var t in Owner.UITargets)
            if (t != null)
            {
                fromCoord = t;
                break;
            }

        if (AddMode)
        {           
            Player.Current.Items.AddItems(Items, fromCoord, ProcessMethod.NoCheck, Display);
        } else
        {
            // Each removal is clamped to what the player owns, so nothing goes below zero. For
            // example, removing 5 of an item when 3 are held removes 3.
            Item[] removeItems = new Item[Items.Length];

            for (int i = removeItems.Length - 1; i >= 0; i--)
            {
                removeItems[i] = new Item(Items[i].id, Mathf.Min(Items[i].Count, Player.Current.Items.ItemCount(Items[i].id)));
            }

            Player.Current.Items.RemoveItems(removeItems, fromCoord, "tutorialTaken");
        }

        Complete();
    }
}
