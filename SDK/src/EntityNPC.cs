/*
 * An abstract map NPC that holds at most one quest and reports what happens to it through static
 * events for every NPC and per-instance events for one NPC. Completing and rejecting both end in
 * CompleteQuest, which clears Quest and isMoving before the events fire, so each handler gets the
 * quest from a local copy. The view is spawned from a shared "Mobs" pool, and its TownUnit stop
 * event is hooked while the view is enabled. The held quest is saved under "qst" and added again
 * to the player's tasks on load.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using UnityEngine;

[RequireComponent(typeof(ComponentMapObject))]
public abstract class EntityNPC : EntityBase
{
	public static event Action<EntityNPC> OnNPCCreate;
	public static event Action<EntityNPC> OnNPCDestroy;

	/// <summary>
	/// Waiting means a quest is held and the NPC is not flagged as moving.
	/// </summary>
	public virtual bool IsWaitingForQuest { get { return Quest != null && !isMoving; } }

	public QuestInfo Quest { get; protected set; }
	protected ComponentMapObjectData map { get; private set; }

	protected TownUnit unit;

	protected bool isMoving;

	/// <summary>
	/// Static backing delegates reach every NPC's subscribers, while the instance delegates below
	/// (onSold and so on) serve a single NPC.
	/// </summary>
	protected static Action<EntityNPC, QuestInfo> onGlobalSold;
	public static event Action<EntityNPC, QuestInfo> OnGlobalSold
	{
		add { onGlobalSold += value; }
		remove { if (onGlobalSold != null) onGlobalSold -= value; }
	}

	protected static Action<EntityNPC, QuestInfo> onGlobalRejected;
	public static event Action<EntityNPC, QuestInfo> OnGlobalRejected
	{
		add { onGlobalRejected += value; }
		remove { if (onGlobalRejected != null) onGlobalRejected -= value; }
	}

	public static event Action<EntityNPC, QuestInfo> OnQuestRemind
	{
		add { onQuestRemind += value; }
		remove { if (onQuestRemind != null) onQuestRemind -= value; }
	}

	protected static Action<EntityNPC> onGlobalArrived;
	public static event Action<EntityNPC> OnGlobalArrived
	{
		add { onGlobalArrived += value; }
		remove { if (onGlobalArrived != null) onGlobalArrived -= value; }
	}

	protected Action<EntityNPC, QuestInfo> onSold;
	public event Action<EntityNPC, QuestInfo> OnSold
	{
		add { onSold += value; }
		remove { if (onSold != null) onSold -= value; }
	}

	protected Action<EntityNPC, QuestInfo> onRejected;
	public event Action<EntityNPC, QuestInfo> OnRejected
	{
		add { onRejected += value; }
		remove { if (onRejected != null) onRejected -= value; }
	}

	protected Action<EntityNPC> onArrived;
	public event Action<EntityNPC> OnArrived
	{
		add { onArrived += value; }
		remove { if (onArrived != null) onArrived -= value; }
	}

	/// <summary>
	/// Static backing delegate for OnQuestRemind, read by OnStop and StartMoving.
	/// </summary>
	protected static Action<EntityNPC, QuestInfo> onQuestRemind;

	protected EntityNPC()
	{
	}

	protected override void Init()
	{
		base.Init();
		// The map data comes from the ComponentMapObject that the class attribute requires; NPCs
		// are marked dynamic and cannot be dragged.
		map = GetData<ComponentMapObjectData>();
		map.IsDynamic = true;
		map.IsDraggable = false;

		// OnNPCCreate fires only after map is assigned, so listeners can use it.
		OnNPCCreate.Execute(this);
	}

	protected virtual bool CheckComplete()
	{
		// Whether the quest is done is decided by the player's task list, not by the NPC.
		return Quest != null && Controller.Player.Tasks.QuestComplete(Quest);
	}

	public virtual bool TryCompleteQuest()
	{
		if (!CheckComplete()) return false;

		// Quest is copied here because CompleteQuest sets it to null before the events fire.
		var quest = Quest;

		// Rewards are taken before CompleteQuest because TakeReward reads Quest.rewards.
		TakeReward();
		CompleteQuest();

		onGlobalSold.Execute(this, quest);
		onSold.Execute(this, quest);

		return true;
	}

	protected virtual void TakeReward()
	{

		foreach (var reward in Quest.rewards)
		{
			// Each reward is added to the current player's items with the NPC's view object as its
			// source.
			Player.Current.Items.AddItem(reward.itemID, reward.itemCount, ViewGameObject,
				ProcessMethod.Reject, GetRewardVisibility(reward));
		}
	}

	protected virtual DisplayType GetRewardVisibility(QuestReward _reward)
	{
		// A hidden reward shows without effects unless it is the experience item; for example, a
		// hidden coin gives NoEffects, hidden experience gives Default, and any visible reward
		// gives Default.
		return _reward.visibility == QuestRewardVisibility.Hidden && _reward.itemID !=ItemDatabase.instance.expId ? DisplayType.NoEffects : DisplayType.Default;
	}
	public virtual bool TryRejectQuest()
	{
		// With no quest this returns false and raises nothing, so Destroy can call it on any NPC.
		if (Quest == null)
			return false;

		var quest = Quest;
		Controller.Player.Tasks.QuestCancel(Quest);
		CompleteQuest();

		onGlobalRejected.Execute(this, quest);
		onRejected.Execute(this, quest);
		return true;
	}

	protected virtual void CompleteQuest()
	{
		Quest = null;
		isMoving = false;
	}

	protected virtual void OnStop(Unit _unit)
	{
		if (isMoving)
		{
			isMoving = false;
			map.IsClickableReset(this);

			onGlobalArrived.Execute(this);
			onArrived.Execute(this);
		}

		// The reminder needs a unit that reported the stop and a held quest, and it fires even
		// when no arrival was raised.
		if (Quest != null && onQuestRemind != null && _unit != null)
			onQuestRemind(this, Quest);
	}

	/// <summary>
	/// Returns false here; derived NPCs override it to send themselves to a quest.
	/// </summary>
	public virtual bool TrySendToQuest( bool _instant )
	{
		return false;
	}

	protected override GameObject ViewObjectInstantiate(EntityData _entity)
	{
		// The "Mobs" pool and one prefab pool per prefab name are created on first use, the prefab
		// pool preloading one instance.
		if (!PoolManager.Pools.TryGetValue("Mobs", out var pool))
		{
			pool = PoolManager.Pools.Create("Mobs");
			pool.dontReparent = false;
		}
		if (!pool.prefabPools.TryGetValue(_entity.prefab.name, out var prefabPool))
		{
			prefabPool = new PrefabPool(_entity.prefab.transform){preloadAmount = 1};
				
			pool.CreatePrefabPool(prefabPool);
		}

		// The instance spawns at the origin; a TownUnit is optional, and without one the NPC has
		// no unit to move or stop.
		var trans = pool.Spawn(_entity.prefab.transform, Vector3.zero, Quaternion.identity);
		unit = trans.GetComponent<TownUnit>();
		if (unit!=null)
			unit.InitManual();

		return trans.gameObject;
	}

	public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
	{
		// A held quest is rejected first, so rejection events fire before OnNPCDestroy and the
		// base teardown.
		TryRejectQuest();
		EntityNPC.OnNPCDestroy.Execute(this);
		base.Destroy(_isClearing, _removeViewObject);
	}

	protected override void ViewObjectDestructor()
	{
		ViewObject.Entity = null;
		Bubbles.HideAll(ViewObjectTransform, false);
		// The view goes back to the pool when it exists, otherwise the base destructor removes it.
		if (PoolManager.Pools.TryGetValue("Mobs", out var pool))
			pool.Despawn(ViewObjectTransform, pool.transform);
		else
			base.ViewObjectDestructor();
	}

	protected override void OnViewEnable()
	{
		base.OnViewEnable();

		// This pairs with the unsubscription in OnViewDisable, so a pooled view does not keep
		// calling a disabled NPC.
		if (unit != null)
			unit.OnStop += OnStop;
	}

	protected override void OnViewDisable()
	{
		base.OnViewDisable();

		if (unit != null)
			unit.OnStop -= OnStop;
	}

	public override void Deserialize(JsonObject _data)
	{
		base.Deserialize(_data);
		// Reads the quest written by Serialize under "qst"; the loaded quest is registered with
		// the player's tasks again.
		var quest = JSONHelper.Get(_data, "qst", null as JsonObject);
		if (quest != null)
			Quest = Player.Tasks.AddQuest(quest);
	}

	public override JsonObject Serialize()
	{
		var res = base.Serialize();
		if (Quest != null)
			res["qst"] = Quest.Serialize();

		return res;
	}

	public void MoveStart()
	{
		StartMoving();
	}
	protected virtual void StartMoving()
	{
		// In this base class starting does not move the unit; with an idle unit it only raises the
		// reminder for a held quest whose view exists.
		if(unit == null || unit.IsMoving)
			return;

		if (Quest != null && ViewObject != null)
		{
			onQuestRemind.Execute(this, Quest);
		}
	}


	public void MoveStop()
	{
		StopMoving();
	}
	protected virtual void StopMoving()
	{
		// Stopping only acts when the unit is actually walking.
		if(unit == null || !unit.IsMoving)
			return;

		unit.StopWalking();
	}
}
