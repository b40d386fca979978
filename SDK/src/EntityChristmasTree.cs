/*
 * Models a tree that collects a joy item until a threshold based on player level is reached; a tap
 * then exchanges the joy for rewards from a quest generator. Using a decoration consumes it,
 * returns its recipe components and raises TreeLevel. JoyNeeded and TreeLevel are saved, and
 * JoyNeeded is recomputed at Start when it is not positive and after each reward. Events tell the
 * view when a reward becomes ready, when it is about to be collected and has been collected, and
 * when a decoration is used.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using UnityEngine;

public class EntityChristmasTree : EntityBase {
	[Tooltip("Тип предмета, который требуется копить для получения подарков"), SerializeField, Id(typeof(ItemDatabase))]
	private int joyItem;

	[Id(typeof(TaskDatabase)), Tooltip("Ссылка на генератор, определяющий награду за заполнение шкалы счастья"), SerializeField]
	private int joyGenerator;

	private ComponentJobQueueData jobs;

	[ExpressionArgument("L", 1, "Уровень игрока"), Tooltip("Необходимое количество счастья до получения подарка"), SerializeField]
	private Expression joyNeeded = new Expression("45 + L * L * 5");

	public event Action OnRewardReady;
	public event Action OnBeforeRewardCollected;
	public event Action OnRewardCollected;
	public event Action OnRequrementsUpdated;
	public event Action<ItemCraftData> OnDecorationUsed;

	public ItemData JoyItem { get; private set; }
	public TaskData JoyGenerator { get { return TaskDatabase.instance[joyGenerator]; } }
	public int JoyNeeded { get; private set; }
	public int TreeLevel { get; private set; }
	public int JoyCurrent { get { return Player.Items.ItemCount(joyItem); } }
	/// <summary>
	/// Requiring JoyNeeded &gt; 0 keeps the zero left by a fresh save from counting as ready.
	/// </summary>
	public bool RewardReady { get { return JoyCurrent >= JoyNeeded && JoyNeeded > 0; } }
	public float CompletePercentage { get { return JoyCurrent / (float) JoyNeeded; } }

	protected override void Init() {
		base.Init();

		JoyItem = ItemDatabase.instance[joyItem];
		Player.Items.ItemsUpdatedEvent += OnItemsChanged;
		var cmod = GetData<ComponentMapObjectData>();
		cmod.OnSelectFirst += OnTap;
		cmod.IsDraggable = false;
		jobs = GetData<ComponentJobQueueData>();
	}

	private bool OnTap(bool _isCurrent) {
		return TryTakeReward();
	}

	public override void Destroy(bool _isClearing = false, bool _removeViewObject = true) {
		Player.Items.ItemsUpdatedEvent -= OnItemsChanged;
		base.Destroy(_isClearing, _removeViewObject);
	}

	public override void Start() {
		base.Start();

		if (JoyNeeded <= 0) {
			UpdateJoyReward();
		}
	}

	private void OnItemsChanged(int _pId, int _pCount) {
		// Only gains of the joy item are considered.
		if (_pId != joyItem || _pCount <= 0) {
			return;
		}
		int joyCurrent = JoyCurrent;
		// The event fires only on the gain that crosses the threshold. With a threshold of 90 and
		// 85 joy, a gain of 10 fires it (95 ≥ 90 and 85 < 90); a further gain of 5 does not.
		if (joyCurrent >= JoyNeeded && joyCurrent - _pCount < JoyNeeded) {
			// RewardReady is checked again when the queued call runs, because the reward may
			// already have been taken by then.
			GUIManager.Instance.CallInQueue(() => {
				if (RewardReady) {
					GameCamera.instance.ShowObject(ViewObjectTransform);
				}
			});
			OnRewardReady.Execute();
		}
	}

	public void UpdateJoyReward() {
		JoyNeeded = joyNeeded.EvaluateToInt(new Expression.Arg("L", Player.level));
		OnRequrementsUpdated.Execute();
	}

	public bool TryTakeReward() {
		// Unlike RewardReady, this check lets a JoyNeeded of 0 through.
		if (JoyCurrent < JoyNeeded) {
			return false;
		}

		// The quest is created before the storage check, so rewards can be tested for fit; on
		// rejection it is cancelled.
		QuestInfo q = Player.Tasks.AddQuest(JoyGenerator);
		var rewardItems = q.rewards.ToItems();
		if (!Player.Items.CanAddItems(rewardItems, ProcessMethod.Reject)) {
			Player.Tasks.QuestCancel(q);
			UIExtendStorageInterface.Show();
			return false;
		}


		// The view begins its effect delay on this event, before the removal and addition below,
		// and releases the held effects on OnRewardCollected.
		OnBeforeRewardCollected.Execute();
		// All current joy is removed, not only JoyNeeded.
		Player.Items.RemoveItem(joyItem, JoyCurrent);
		Player.Tasks.QuestComplete(q);
		// NoCheck is used because the fit was already checked with Reject above.
		Player.Items.AddItems(rewardItems, ViewGameObject, ProcessMethod.NoCheck, DisplayType.Drop);
		OnRewardCollected.Execute();

		// The threshold is recomputed for the player's current level.
		UpdateJoyReward();

		return true;
	}

	public bool UseDecoration(int _itemId) {
		// The recipe is looked up by decoration item id; its Item is consumed and its Components
		// are given to the player.
		ItemCraftData craftData = jobs.Settings.GetRecipe(_itemId);
		if (craftData == null) {
			return false;
		}

		if (!Player.Items.CanRemoveItem(craftData.Item)) {
			return false;
		}

		if (!Player.Items.CanAddItems(craftData.Components, ProcessMethod.Reject)) {
			UIExtendStorageInterface.Show();
			return false;
		}

		Player.Items.RemoveItem(craftData.Item, ViewGameObject);
		// TreeLevel grows by the decoration's ExpOnUse, rounded to an integer.
		TreeLevel += Mathf.RoundToInt(craftData.Item.Data.ExpOnUse);

		Player.Items.AddItems(craftData.Components, ViewGameObject, ProcessMethod.NoCheck);

		OnDecorationUsed.Execute(craftData);

		return true;
	}

	public override JsonObject Serialize() {
		JsonObject d = base.Serialize();
		d["jn"] = JoyNeeded;
		d["lv"] = TreeLevel;
		return d;
	}

	public override void Deserialize(JsonObject _data) {
		base.Deserialize(_data);
		// A missing "jn" loads as 0, which makes Start compute the threshold.
		JoyNeeded = _data.Get("jn", 0);
		TreeLevel = _data.Get("lv", 0);
	}
}
