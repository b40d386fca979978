/*
 * Defines a permanent citizen that, while in UPGRADE, records the items of quests sold by Santa.
 * Sold listens to the global sale event, records each task's item id through AddOnce and raises
 * OnItemAcquired for the view. A tap in UPGRADE selects Santa, or, when Santa has no view object
 * yet, shows a hint and pans the camera to the sleds entity. ItemsAcquired is saved only in
 * UPGRADE, and loading clears it before reading it back.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;

public class EntitySnowman : EntityCitizen {
	public List<int> ItemsAcquired = new List<int>();

	public event Action<Item[]> OnItemAcquired;

	protected override void Init() {
		base.Init();
		IsTemporary = false;

		OnGlobalSold += Sold;
		GetData<ComponentMapObjectData>().OnSelectFirst += OnTap;
	}

	private bool OnTap(bool _isCurrent) {
		// Every tap in UPGRADE returns true, even when no Santa exists; taps in other states
		// return false.
		if (CurrentEntityState == EntityState.UPGRADE) {
			EntitySanta santa = Player.Entities.GetEntity<EntitySanta>();
			if (santa == null) {
				return true;
			}

			if (santa.ViewObject != null) {
				santa.GetData<ComponentMapObjectData>().OnObjectSelect();
			} else {
				SoaringText.instance.Init(Language.Get("tut5SantaFirst"));
				GameCamera.instance.ShowObject(Player.Entities.GetEntity<EntitySleds>().ViewObjectTransform);
			}
			return true;
		}
		return false;
	}

	public override void Destroy(bool _isClearing = false, bool _removeViewObject = true) {
		base.Destroy(_isClearing, _removeViewObject);
		OnGlobalSold -= Sold;
	}

	private void Sold(EntityNPC _entityNpc, QuestInfo _questInfo) {
		// Sales by any NPC other than Santa, or sales made outside UPGRADE, are ignored.
		if (!(_entityNpc is EntitySanta) || CurrentEntityState != EntityState.UPGRADE) {
			return;
		}

		foreach (QuestTask task in _questInfo.tasks) {
			ItemsAcquired.AddOnce(task.Item.id);
		}

		OnItemAcquired.Execute(_questInfo.tasks.ToItems());
	}

	protected override bool CanTakeQuest() {
		// Unlike Santa, the snowman does not require its current Quest to be null.
		return Player.Tasks.GotPremade(MainGenerator);
	}

	protected override void OnStop(Unit _unit) {
		if (isMoving) {
			isMoving = false;
			map.IsClickableReset(this);
			onGlobalArrived.Execute(this);
			onArrived.Execute(this);
		}

		Target = null;
		PlayHello(unit.appearance.IdleAnimationStates.GetRandom());
		if (Quest != null && onQuestRemind != null && _unit != null) {
			onQuestRemind(this, Quest);
		}
	}

	public override JsonObject Serialize() {
		JsonObject _d = base.Serialize();

		// Outside UPGRADE the "i" key is not written, so a later load leaves ItemsAcquired empty.
		if (CurrentEntityState != EntityState.UPGRADE) {
			return _d;
		}

		var arr = new JsonArray(ItemsAcquired.Count);
		foreach (int item in ItemsAcquired) {
			arr.Add(item);
		}
		_d["i"] = arr;

		return _d;
	}

	public override void Deserialize(JsonObject _data) {
		base.Deserialize(_data);
		ItemsAcquired.Clear();
		var ar = _data.Get("i", (JsonArray) null);
		if (ar != null) {
			foreach (object js in ar) {
				ItemsAcquired.Add(js.Cast(-1));
			}
		}
	}
}
