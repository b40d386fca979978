/*
 * Runs a tourist NPC that takes tasks from tourist targets, walks to them, and returns after
 * waiting periods. Static lists shared by all tourists hold the free targets and every known
 * target, and a dictionary records which tourist has claimed each target so no two tourists share
 * one. A tourist picks a random free target that can give a task, registers the quest and walks
 * there. After completing or rejecting, it plays a walk-around routine, counts the quest, and
 * either idles or leaves once QuestsMax is reached. A timer coroutine then brings it back.
 * Serialize and OnLoaded save and rebuild the claim, evicting any other tourist already holding
 * the same target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using Random = UnityEngine.Random;
using WaitForSeconds = UnityEngine.WaitForSeconds;

public class EntityTourist : EntityNPC
{
	/// <summary>
	/// Targets not claimed by any tourist; SendTo and FreeCurrentTarget move targets in and out of
	/// this list.
	/// </summary>
	private static readonly List<ITouristTarget> freeTargets = new List<ITouristTarget>();
	/// <summary>
	/// Every known target, used to tell whether a released target still exists and to pick random
	/// wandering spots.
	/// </summary>
	private static readonly List<ITouristTarget> allTargets = new List<ITouristTarget>();
	/// <summary>
	/// Claims from target to tourist; GetTourist and CanGetTask read it to keep targets exclusive.
	/// </summary>
	private static readonly Dictionary<ITouristTarget, EntityTourist> TargetConnections = new Dictionary<ITouristTarget, EntityTourist>();
	private ITouristTarget currentTarget;
	private Coroutine timer;
	/// <summary>
	/// Clock time at which the tourist may act again; 0 means no wait is scheduled.
	/// </summary>
	private long nextTimer = 0;
	private Coroutine onStopResume;
	private Coroutine animRoutine;
	private SpriteSetter setter;

	/// <summary>
	/// Seeds the lists from the current player's entities the first time the type is used. They are
	/// emptied before each player load and refilled by OnCreated as entities appear.
	/// </summary>
	static EntityTourist()
	{
		freeTargets.AddRange(Player.Current.Entities.GetEntities<ITouristTarget>());
		allTargets.AddRange(freeTargets);

		Player.OnBeforeLoad += (_player, _firstLoad) =>
		{
			freeTargets.Clear();
			allTargets.Clear();
			TargetConnections.Clear();
		};

		EntityBase.OnEntityCreate += OnCreated;
		EntityBase.OnEntityDestroy += OnDestroyed;
	}

	public int WaitTime
	{
		get
		{
			// Example: with MaxTaskAsked 3, after 1 quest the wait is TimeBetweenTasks, and after
			// 3 it is TimeBeforeReturn.
			return QuestsComplete < QuestsMax ? TouristSpawner.Instance.TimeBetweenTasks : TouristSpawner.Instance.TimeBeforeReturn;
		}
	}

	public int QuestsMax
	{
		get { return TouristSpawner.Instance.MaxTaskAsked; }
	}

	public int QuestsComplete { get; private set; }

	public static EntityTourist GetTourist(ITouristTarget _target)
	{
		return TargetConnections.GetOrDefault(_target);
	}
	
	protected override void Init()
	{
		base.Init();
		IsTemporary = false;
		// Subscribed per instance and removed in Destroy.
		Player.OnLoaded += OnLoaded;
	}

	private static void OnCreated(EntityBase _entityBase)
	{
		ITouristTarget target = _entityBase as ITouristTarget;

		if (!ReferenceEquals(target, null))
		{
			freeTargets.Add(target);
			allTargets.Add(target);
		}
	}

	private static void OnDestroyed(EntityBase _entityBase, bool _isClearing)
	{
		// Destruction during clearing leaves the target lists untouched.
		if (_isClearing) return;

		ITouristTarget target = _entityBase as ITouristTarget;

		if (!ReferenceEquals(target, null))
		{
			TargetConnections.Remove(target);
			freeTargets.Remove(target);
			allTargets.Remove(target);
		}
	}

	private void FreeCurrentTarget()
	{
		// Before the player is loaded the target is kept, so OnLoaded can still rebuild the claim.
		if (!Player.Loaded) return;

		if (currentTarget != null)
		{
			currentTarget.OnTaskChanged -= OnTaskChanged;
			TargetConnections.Remove(currentTarget);
			// Returned to the free list only if the target still exists, so a destroyed target is
			// not revived.
			if (allTargets.Contains(currentTarget))
				freeTargets.Add(currentTarget);
			currentTarget = null;
		}
	}

	/// <summary>
	/// Releases the old target, then claims the new one and swaps the quest for the new target's
	/// task. A null target or one claimed by another tourist starts the wait timer instead.
	/// </summary>
	public void SendTo(ITouristTarget _target, bool _sendTo = true)
	{
		ITouristTarget old = currentTarget;

		if (old != null)
		{
			old.OnTaskChanged -= OnTaskChanged;
		}

		currentTarget = _target;
		
		// The old claim is removed before the check below, so resending to the same target is not
		// treated as taken.
		if (old != null)
		{
			if (allTargets.Contains(old))
				freeTargets.Add(old);
			TargetConnections.Remove(old);
		}

		if (currentTarget == null || TargetConnections.ContainsKey(_target))
		{
			currentTarget = null;
			StartTimer();
			return;
		}

		TargetConnections.Replace(currentTarget, this);

		currentTarget.OnTaskChanged += OnTaskChanged;
		freeTargets.Remove(currentTarget);

		if (Quest != null)
		{
			Player.Tasks.QuestCancel(Quest);
		}

		Quest = currentTarget.GetTask();

		if (Quest != null)
		{
			Player.Tasks.AddQuest(Quest);

			if (Quest.tasks.Count > 0)
			{
				// The first task's item icon is shown above the tourist.
				SetFeedingImage(Quest.tasks.First().Data.icon);
			}
		}
		
		if (_sendTo) TrySendToQuest(false);
	}

	private void TakeQuest(bool _sendTo = true)
	{
		// Nothing happens while a quest is held, the timer has not elapsed, a walk-around is
		// running, or the quota is used up.
		if (Quest != null || Clocks.time < nextTimer || animRoutine != null || QuestsComplete >= QuestsMax) return;

		SendTo(freeTargets.FindAll(_t => _t.CanGetTask()).GetRandom(), _sendTo);
	}

	/// <summary>
	/// Replaces the quest when the target's task changes. The first task's item is passed as
	/// preferred, so the new quest can keep asking for the same item.
	/// </summary>
	private void OnTaskChanged()
	{
		if (currentTarget == null) return;

		ItemData preferedItem = null;

		if (Quest != null && Quest.tasks.Count > 0)
		{
			preferedItem = Quest.tasks.First().Data;
		}

		if (Quest != null)
			Player.Tasks.QuestCancel(Quest);

		Quest = currentTarget.GetTask(preferedItem);
		if (Quest != null)
		{
			Player.Tasks.AddQuest(Quest);
			onQuestRemind.Execute(this, Quest);
		}
	}

	private void StartTimer()
	{
		// An existing deadline is kept, so repeated calls do not push it back.
		if (nextTimer <= 0)
		{
			nextTimer = Clocks.time + WaitTime;
		}
		
		// Only one timer runs at a time, and it needs an active controller to host the coroutine.
		if (timer == null && Controller.isActiveAndEnabled)
		{
			timer = Controller.StartCoroutine(doTimer());
		}
	}

	private IEnumerator doTimer()
	{
		yield return null;
		WaitForSeconds waiter = new WaitForSeconds(1f);

		// Checked once a second; it also waits for any walk-around to finish.
		while (Clocks.time < nextTimer || animRoutine != null)
		{
			yield return waiter;
		}

		nextTimer = 0;
		timer = null;

		// A tourist that used up its quota returns with a fresh count.
		if (QuestsComplete >= QuestsMax)
			QuestsComplete = 0;

		if (ViewObject == null)
		{
			ViewObjectPosition = TouristSpawner.Instance.EnterPoint;
		}

		ViewObjectCreate();

		TakeQuest();
	}

	public override bool TrySendToQuest(bool _instant)
	{
		if (currentTarget == null || Quest == null) return false;

		// State NONE keeps OnStop from treating the arrival as leaving (MOVE) or exiting (ATTACK).
		CurrentEntityState = EntityState.NONE;

		// Any pending idle resume is cancelled so it cannot redirect the walk.
		if (onStopResume != null)
		{
			unit.StopCoroutine(onStopResume);
			onStopResume = null;
		}

		if (!_instant)
		{
			isMoving = unit.Move(currentTarget.GetTargetPosition());

			// A failed move is handled as an immediate stop.
			if (!isMoving)
			{
				OnStop(unit);
			}
		}
		else
		{
			// Instant mode teleports the view, stops at once and fires the arrival events
			// directly.
			ViewObjectPosition = currentTarget.GetTargetPosition();
			unit.Move(currentTarget.GetTargetPosition());
			isMoving = false;
			OnStop(unit);

			onGlobalArrived.Execute(this);

			onArrived.Execute(this);
		}

		return true;
	}

	/// <summary>
	/// The state decides what a stop means: MOVE is the walk out after the quota, ATTACK is Leave,
	/// and anything else is an idle pause.
	/// </summary>
	protected override void OnStop(Unit _unit)
	{
		base.OnStop(unit);

		switch (CurrentEntityState)
		{
			case EntityState.MOVE:
				StartTimer();
				ClickerObjectBase.PlayPuff(ViewObjectPosition, "Puff");
				ViewObjectDestroy();
				break;
			case EntityState.ATTACK:
				Destroy();
				break;
			default:
				// Schedules one resume after 8–15 seconds. It walks back to the target, or wanders
				// near a random known target when there is none. A failed move calls OnStop again,
				// which schedules the next try.
				if (onStopResume == null)
				{
					onStopResume = unit.CallTimeout(() =>
					{
						onStopResume = null;

						if (currentTarget != null)
						{
							if (!unit.Move(currentTarget.GetTargetPosition()))
							{
								isMoving = false;
								OnStop(unit);
							}
						}
						else
						{
							ITouristTarget random = allTargets.GetRandom();

							if (random == null || !unit.Move(random.GetTargetNearPosition()))
							{
								isMoving = false;
								OnStop(unit);
							}
						}
					}, Random.Range(8f, 15f));
				}

				break;
		}
	}

	public void Leave()
	{
		// Any held quest is rejected first.
		TryRejectQuest();

		if (ViewObject == null)
		{
			Destroy();
		}
		else
		{
			// ATTACK makes OnStop destroy the entity when it reaches the exit.
			IsTemporary = true;
			CurrentEntityState = EntityState.ATTACK;
			// The rejection's walk around would take it elsewhere, so it is stopped.
			ViewObject.StopCoroutine(ref animRoutine);
			unit.Move(TouristSpawner.Instance.ExitPoint);
		}
	}

	/// <summary>
	/// Releases the target and cancels the idle resume, then starts the wait before the next quest.
	/// </summary>
	protected override void CompleteQuest()
	{
		base.CompleteQuest();
		
		FreeCurrentTarget();

		if (onStopResume != null)
		{
			unit.StopCoroutine(onStopResume);
			onStopResume = null;
		}

		StartTimer();
	}

	public override bool TryCompleteQuest()
	{
		// Captured before the base call, so the steps below use the target that held the quest.
		ITouristTarget local = currentTarget;

		if (!base.TryCompleteQuest())
		{
			return false;
		}

		QuestsComplete++;
		// Overrides any earlier deadline, and WaitTime already sees the updated count.
		nextTimer = Clocks.time + WaitTime;

		CurrentEntityState = EntityState.IDLE;

		if (unit != null)
		{
			unit.Stop();

			if (local != null)
			{
				unit.appearance.TurnToward(((EntityBase)local).ViewObjectWorldPosition);
				// The walk-around first plays the target's completion routine, then continues with
				// its own steps.
				animRoutine = ViewObject.StartCoroutineSafe(WalkAround(local.TaskComplete(this)));
			}
		}
		else if (local != null)
		{
			local.TaskComplete(this);
		}

		return true;
	}

	protected override DisplayType GetRewardVisibility(QuestReward _reward)
	{
		// Secondary-currency rewards are dropped instead of using the base display.
		if (_reward.itemID == ItemDatabase.instance.secondaryCurrency.id)
		{
			return DisplayType.Drop;
		}

		return base.GetRewardVisibility(_reward);
	}

	public override bool TryRejectQuest()
	{
		if (!base.TryRejectQuest()) return false;

		// Rejections count toward the quota just like completions.
		QuestsComplete++;

		if (unit != null)
		{
			unit.Stop();
			animRoutine = ViewObject.StartCoroutineSafe(WalkAround());
		}

		return true;
	}

	/// <summary>
	/// Runs any previous actions, waits a frame, and drops any leftover quest. Then it either walks
	/// to the exit with state MOVE, so OnStop removes the view there, or goes idle and lets OnStop
	/// schedule the next wander.
	/// </summary>
	private IEnumerator WalkAround(IEnumerator _previousActions = null)
	{
		if (_previousActions != null)
				yield return ViewObject.StartCoroutineSafe(_previousActions);

		yield return null;

		TryRejectQuest();
		animRoutine = null;

		if (QuestsComplete >= QuestsMax)
		{
			CurrentEntityState = EntityState.MOVE;
			unit.Move(TouristSpawner.Instance.ExitPoint);
		}
		else
		{
			CurrentEntityState = EntityState.IDLE;
			OnStop(unit);
		}
	}

	/// <summary>
	/// Drops the load hook and the target claim before the base destroy, then stops the wait timer.
	/// </summary>
	public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
	{
		Player.OnLoaded -= OnLoaded;
		FreeCurrentTarget();
		base.Destroy(_isClearing, _removeViewObject);

		if (timer != null)
		{
			Controller.StopCoroutine(timer);
		}
	}

	public void SetFeedingImage(Sprite _sprite)
	{
		if (setter != null)
		{
			setter.Set(_sprite);
		}
	}

	protected override void OnViewEnable()
	{
		// The setter is cached for SetFeedingImage; views without a SpriteSetter simply show no
		// icon.
		setter = ViewObject.GetComponent<SpriteSetter>();

		if (setter != null && Quest != null && Quest.tasks.Count > 0)
		{
			SetFeedingImage(Quest.tasks.First().Data.icon);
		}

		base.OnViewEnable();

		unit.MoveAroundWithNavigator = true;

		// When there is no quest to walk to, the tourist idles and wanders instead.
		if (!TrySendToQuest(false))
		{
			CurrentEntityState = EntityState.IDLE;
			animRoutine = unit.StartCoroutine(WalkAround());
		}
		else
		{
			CurrentEntityState = EntityState.NONE;
		}

		Map.BeforeDragEnd += MapOnBeforeDragEnd;
	}

	/// <summary>
	/// When this tourist's target is being dragged, the tourist re-walks to the target's new
	/// position.
	/// </summary>
	private void MapOnBeforeDragEnd(ref bool _showConfirm)
	{
		if (currentTarget != null && Map.instance.CurrenltyDragged != null && ReferenceEquals(Map.instance.CurrenltyDragged.View.Entity, currentTarget))
		{
			unit.Move(currentTarget.GetTargetPosition());
		}
	}

	/// <summary>
	/// Tries to take a quest without walking before the view is built. With no quest, there is no
	/// view once the quota is reached (the timer is started) or when the timer has already elapsed.
	/// Example: nextTimer 0 and no quest gives null.
	/// </summary>
	protected override GameObject ViewObjectInstantiate(EntityData _entity)
	{
	    TakeQuest(false);

		if (Quest == null)
		{
			if (QuestsComplete >= QuestsMax)
			{
				StartTimer();
				return null;
			}

			if (Clocks.time >= nextTimer)
			{
				return null;
			}
		}

	    return base.ViewObjectInstantiate(_entity);
	}

	protected override void OnViewDisable()
	{
		base.OnViewDisable();
		FreeCurrentTarget();
		TryRejectQuest();

		if (animRoutine != null)
		{
			ViewObject.StopCoroutine(animRoutine);
		}
		animRoutine = null;

		Map.BeforeDragEnd -= MapOnBeforeDragEnd;
	}

	public override void Deserialize(JsonObject _data)
	{
		base.Deserialize(_data);
		// Cleared because the quest is rebuilt in OnLoaded from the saved item.
		Quest = null;
		QuestsComplete = _data.Get("r", QuestsComplete);
		// A missing timer defaults to now. An expired one resets both values, for example saved
		// 100 at clock 150 gives 0 and 0.
		nextTimer = _data.Get("nxt", Clocks.time);

		if (nextTimer <= Clocks.time)
		{
			nextTimer = 0;
			QuestsComplete = 0;
		}
	}

	/// <summary>
	/// Rebuilds the saved target claim once this tourist's player has loaded.
	/// </summary>
	private void OnLoaded(Player _player, bool _firstLoad)
	{
		if (_player != Player) return;

		if (JSONData != null && JSONData.ContainsKey("trg"))
		{
			FreeCurrentTarget();
			currentTarget = Player.Entities.GetEntityByID(JSONData.Get("trg", (ushort)0)) as ITouristTarget;
		}

		if (currentTarget != null)
		{
			var other = TargetConnections.GetOrDefault(currentTarget);

			if (ReferenceEquals(other, this)) other = null;

			// Another tourist holding the same target is stopped and stripped of its quest and
			// target. After this claim is made, it takes a new quest.
			if (other != null)
			{
				other.MoveStop();

				Player.Tasks.QuestCancel(other.Quest);

				other.Quest = null;
				other.isMoving = false;
				other.FreeCurrentTarget();

				if (other.onStopResume != null)
				{
					other.unit.StopCoroutine(other.onStopResume);
					other.onStopResume = null;
				}
			}

			// The saved item is preferred for the new task; -1 is used when none was saved.
			ItemData itemData = ItemDatabase.instance[JSONData.Get("itm", -1)];

			if (Quest != null)
			{
				Player.Tasks.QuestCancel(Quest);
			}

			Quest = currentTarget.GetTask(itemData);

			// A target that gives no task is dropped and left unclaimed.
			if (Quest == null)
			{
				currentTarget = null;
				return;
			}

			Player.Tasks.AddQuest(Quest);
			freeTargets.Remove(currentTarget);
			TargetConnections.Replace(currentTarget, this);
			// Unsubscribing first keeps the handler from being attached twice.
			currentTarget.OnTaskChanged -= OnTaskChanged;
			currentTarget.OnTaskChanged += OnTaskChanged;

			if (other != null)
			{
				other.TakeQuest();
			}
		}
	}

	public override JsonObject Serialize()
	{
		// Quest is hidden during the base serialize. It is stored only as the first task's item id
		// and requested again on load.
		QuestInfo info = Quest;
		Quest = null;
		var data = base.Serialize();
		Quest = info;

		if (Quest != null && Quest.tasks.Count > 0)
		{
			data["itm"] = Quest.tasks.First().Data.id;
		}

		// A deadline in the past is not saved.
		if (nextTimer >= Clocks.time)
		{
			data["nxt"] = nextTimer;
		}

		if (QuestsComplete > 0)
		{
			data["r"] = QuestsComplete;
		}

		EntityBase entityBase = currentTarget as EntityBase;

		if (entityBase != null)
		{
			data["trg"] = entityBase.ID;
		}

		return data;
	}

	/// <summary>
	/// Ignored without a view or during initialization. Entering IDLE stops the tourist and rejects
	/// its quest. Leaving IDLE for any state other than MOVE clears the timer and takes a quest,
	/// unless the quota is used up.
	/// </summary>
	protected override EntityState OnStateChanged(EntityState _newState)
	{
		if (ViewObject == null || IsInitializing) return _newState;

		switch (_newState)
		{
			case EntityState.IDLE:
				unit.Stop();
				TryRejectQuest();
				break;
			case EntityState.MOVE:
				break;
			default:
				if (CurrentEntityState == EntityState.IDLE)
				{
					if (QuestsComplete >= QuestsMax) return _newState;
					nextTimer = 0;

					if (Player.Loaded)
						TakeQuest();
				}
				break;
		}

		return _newState;
	}

	protected override void StartMoving()
	{
		// The quest target is set before base movement starts.
		TrySendToQuest(false);
		base.StartMoving();
	}
}
