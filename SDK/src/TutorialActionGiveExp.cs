/*
 * Grants player experience as an exp item. The amount is computed from GiveType plus the extra
 * GiveExp value. Depending on WaitForAnim, the step completes immediately or when the item-count
 * slider finishes animating the exp item. End removes the slider subscription.
 */
using UnityEngine;
using System;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;
using Mimenia.SDK.Items;

public class TutorialActionGiveExp : TutorialAction
{
    public const string Name = "Player/GiveEXP";

    /// <summary>
    /// ExactValue adds nothing from the switch, so only GiveExp is granted.
    /// </summary>
    public Type GiveType = Type.ToNextLevel;
    /// <summary>
    /// Read only in ToLevel mode.
    /// </summary>
    public int Level = -1;
    public int GiveExp;

    public bool WaitForAnim = true;

    protected override void Begin()
    {
        int expRequired = 0;

        switch (GiveType)
        {
            case Type.ToLevel: expRequired = _PlayerExperience.ExpNeedToLevel(Player.Current, Level); break;
            case Type.ToNextLevel: expRequired = _PlayerExperience.ExpNeedToLevel(Player.Current); break;
        }

        // Worked example: in ToNextLevel mode, with 120 exp needed and GiveExp 30, the player
        // receives 150.
        expRequired += GiveExp;

        // A zero or negative total, such as ExactValue with GiveExp 0, grants nothing and
        // completes at once.
        if (expRequired > 0)
        {
            // Completes only when the slider finishes animating an item with the experience id;
            // slider animations for other items are ignored. Subscribed before AddItem: a hidden
            // bar ends its animation inside it.
            if (WaitForAnim)
                UIItemCountSlider.OnAnimationEnd += WaitForEnd;
            Player.Current.Items.AddItem(ItemDatabase.instance.expId, expRequired, null, ProcessMethod.NoFullCheck);
        } else
        {
            Complete();
            return;
        }

        if (!WaitForAnim)
            Complete();
    }

    /// <summary>
    /// Filters on the exp id, so slider animations for other items do not complete the step.
    /// </summary>
    void WaitForEnd(Item _item)
    {
        if(_item.id == ItemDatabase.instance.expId)
        {
            Complete();
        }
    }

    protected override void End()
    {
        // Unsubscribes only under the same flag that subscribed, which keeps the add and remove
        // paired.
        if (WaitForAnim)
            UIItemCountSlider.OnAnimationEnd -= WaitForEnd;
    }

    public enum Type
    {
        ExactValue,
        ToLevel,
        ToNextLevel
    }
}
