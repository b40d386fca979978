/*
 * Keeps a Santa entity tied to this board and controls when Santa's view appears and disappears.
 * Init picks the summon trigger: collecting a reward when DoPendRewards is set, otherwise the
 * board becoming available. Completing a quest puffs Santa's view away. In pending-reward mode,
 * Start finds the existing Santa or waits for one to be created, then hides Santa whenever it
 * becomes visible while rewards are still waiting. Destroy drops these subscriptions and the Santa
 * reference.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using UnityEngine;

public class EntitySleds : EntityBoard
{
    private EntitySanta santa;
    protected override void Init()
    {
        base.Init();

        OnQuestComplete += SendSanta;

        // Which SummonSanta overload gets subscribed is decided by each event's delegate
        // signature.
        if (DoPendRewards)
        {
            OnCollectReward += SummonSanta;
        }
        else
        {
            OnAvailable += SummonSanta;
        }
    }

    private void SummonSanta()
    {
        if (santa == null)
        {
            // The Santa comes from the first database entry whose behaviour is EntitySanta,
            // created under this board's Controller.
            santa = (EntitySanta)Create((EntityData)EntityDatabase.instance.GetByBehaviour<EntitySanta>().First(), Vector3.zero, null, Controller);
        }

        // A view is only built when none exists, so repeated summons do not duplicate Santa.
        if (santa != null && santa.ViewObject == null)
        {
            // A Santa that is not idle appears at the map object's pre-entrance position; an idle
            // one uses the default placement.
            if (santa.CurrentEntityState != EntityState.IDLE)
            {
                santa.ViewObjectCreate(this.GetData<ComponentMapObjectData>().PreEntrancePosition());
            }
            else
            {
                santa.ViewObjectCreate();
            }
        }
    }

    /// <summary>
    /// Only successful collections summon, after a 2 second delay, and only if there is no Vehicle
    /// or it is available.
    /// </summary>
    private void SummonSanta(bool _isSuccess)
    {
        if (_isSuccess)
        {
            ViewObject.CallTimeout(() =>
            {
                if (Vehicle == null || Vehicle.available)
                {
                    SummonSanta();
                }
            }, 2f);
        }
    }

    private void SendSanta(EntityBoard _entityBoard, QuestInfo _questInfo)
    {
        if (santa != null)
        {
            ClickerObjectBase.PlayPuff(santa.ViewObjectWorldPosition, "Puff");
            santa.ViewObjectDestroy();
        }
    }

    public override void Start()
    {
        base.Start();
        // May be null here if Santa has not been created yet.
        santa = Player.Entities.GetEntity<EntitySanta>();

        if (DoPendRewards)
        {
            if (santa != null)
            {
                santa.OnThisEntityVisibility += DisableSanta;
            }
            else
            {
                OnEntityCreate += FindSanta;
            }
        }
    }

    private void FindSanta(EntityBase _entityBase)
    {
        EntitySanta _santa = _entityBase as EntitySanta;
        if (_santa != null)
        {
            santa = _santa;
            santa.OnThisEntityVisibility += DisableSanta;
            // The handler removes itself after the first Santa, so later creations do not replace
            // the reference.
            EntityBase.OnEntityCreate -= FindSanta;
        }
    }

    private void DisableSanta(EntityView _entityView, bool _isVisible)
    {
        // In pending-reward mode Santa is kept hidden as long as any reward is uncollected.
        if (_isVisible && Rewards.Count > 0)
        {
            santa.ViewObjectDestroy();
        }
    }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
    {
        if (DoPendRewards && santa != null)
        {
            santa.OnThisEntityVisibility -= DisableSanta;
        }

        // Removed unconditionally because the handler stays subscribed when no Santa was ever
        // created.
        OnEntityCreate -= FindSanta;
        santa = null;

        base.Destroy(_isClearing, _removeViewObject);
    }
}
