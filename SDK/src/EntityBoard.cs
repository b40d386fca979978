/*
 * Runs an order board with a row of quest slots filled from a task generator. Slots are filled
 * only while the board is unlocked, which needs the player level and, when a station is
 * configured, a repaired station. Completing a quest empties its slot, and rejecting one puts a
 * cooldown time on it. RQuestWaiter checks those times every second and frees expired slots, and
 * GenerateTasks(false) refills only empty slots. Tasks and pending rewards are saved in JSON under
 * "t" and "rew". Deserialize drops timers that expired while the game was not running.
 */
#pragma warning disable 1591
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class EntityBoard : EntityBase {
    [SerializeField, Id(typeof(EntityDatabase)), Tooltip("Здание, на факт ремонта которого опирается сущность")]
    private int station;

    private EntityRepairable _station;

    public EntityRepairable Station {
        get {
            if (_station != null) return _station;
            // The station is cached after the first non-null lookup. A null result is looked up
            // again on every access.
            return _station = Player.Entities.GetEntity(EntityDatabase.instance[station]) as EntityRepairable;
        }
    }

    private ComponentMapObjectData map;
    [SerializeField, Tooltip("Генератор заказов доски"), Id(typeof(TaskDatabase))]
    private int taskGenerator;

    [ExpressionArgument("L", 1d, "Уровень игрока")]
    [SerializeField] private Expression questRejectWait = new Expression("60 * L");
    [ExpressionArgument("L", 1d, "Уровень игрока"), Tooltip("Количество заказов, доступных на доске")]
    [SerializeField] private Expression taskCount = new Expression("min(9, 2 + L * 0.25)");
    public int RequiredLevel = 1;

    public TaskData TaskGenerator {
        get { return TaskDatabase.instance[taskGenerator]; }
    }

    public Vehicle Vehicle { get; private set; }

    public bool IsUnlocked {
        // Without a station only the level gates the board. With one, the station must also be
        // repaired and not being repaired again.
        get { return Player.level >= RequiredLevel && (Station == null || (Station.IsRepaired && !Station.IsRepairing)); }
    }

    public bool IsAvailable {
        // A board without a vehicle is always available.
        get { return this.Vehicle == null || this.Vehicle.available; }
    }

    public readonly List<Item> Rewards = new List<Item>();
    /// <summary>
    /// When set, completing a quest pays its tasks through Payment and queues the rewards in
    /// Rewards to be collected later with TakeRewards, instead of exchanging items right away.
    /// </summary>
    public bool DoPendRewards;

    public event Action<EntityBoard, QuestInfo>
        OnQuestComplete,
        OnQuestRejected;

    public event Action<EntityBoard> OnGenerateTasks;
    public event Action OnUnlocked, OnAvailable, OnBeforeCollectReward;
    public event Action<bool> OnCollectReward;

    public virtual int TaskCount {
        get { return taskCount.EvaluateToInt(new Expression.Arg("L", Player.level)); }
    }

    /// <summary>
    /// Список проиницииалиованных в данный момет заказов
    /// </summary>
    [NotNull]
    public QuestInfo[] Tasks {
        get; private set;
    }

    protected override void Init() {
        base.Init();
        // Starts empty so Tasks is never null before Deserialize or GenerateTasks fills it.
        Tasks = new QuestInfo[0];
        Player.OnLevelUp += OnLvlUP;

        map = GetData<ComponentMapObjectData>();
        map.IsDraggable = false;
        map.OnSelectFirst += Clicked;
    }

    /// <summary>
    /// Нажатие на доску
    /// </summary>
    protected virtual bool Clicked(bool _isCurrent) {
        return TakeRewards();
    }

    /// <summary>
    /// Получить награды за выполнение заказов
    /// </summary>
    public bool TakeRewards() {
        // Does nothing while the vehicle is away or when there is nothing to collect.
        if (Rewards.Count == 0 || !IsAvailable) return false;
        OnBeforeCollectReward.Execute();
        // If AddItems fails, Rewards is kept so a later click can try again.
        if (Player.Items.AddItems(Rewards, ViewGameObject, ProcessMethod.Reject, DisplayType.Drop)) {
            OnCollectReward.Execute(true);
            Rewards.Clear();
            return true;
        }
        OnCollectReward.Execute(false);
        return false;
    }

    void OwnerRepaired() {
        GenerateTasks();
        OnUnlocked.Execute();
        if (this.Vehicle) this.Vehicle.Summon(null);
    }

    public override void Start() {
        base.Start();
        if (Station) {
            Station.OnFinalClick += OwnerRepaired;
            Station.GetData<ComponentMapObjectData>().OnSelectSecond += OnClickOwner;
        }
        // Passing false keeps quests already in their slots and fills only empty ones.
        GenerateTasks(false);
    }

    private void OnClickOwner(bool _isCurrent) {
        map.OnObjectSelect();
    }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true) {
        Player.OnLevelUp -= OnLvlUP;
        if (Station) {
            Station.OnFinalClick -= OwnerRepaired;
            Station.GetData<ComponentMapObjectData>().OnSelectSecond -= OnClickOwner;
        }
        base.Destroy(_isClearing, _removeViewObject);
    }

    private void OnLvlUP(Player _player) {
        if (_player == Player) {
            // OnUnlocked fires only on the level that exactly equals RequiredLevel, so later
            // level-ups do not raise it again.
            if (RequiredLevel == Player.level && IsUnlocked) OnUnlocked.Execute();
            GenerateTasks(false);
        }
    }

    public void TryCompleteQuest(QuestInfo _quest, GameObject _dropObject = null) {
        if (DoPendRewards)
            Pay(_quest);
        else _QuestHelper.TryExchangeItems(_quest, () => {
            OnCollectReward.Execute(true);
            DoCompleteQuest(_quest);
        }, Player);
    }

    private void Pay(QuestInfo _quest) {
        Payment.Pay(_QuestHelper.ToItems(_quest.tasks), () => {
            PlayerItems.AddItemsToListWithoutDuplicates(_QuestHelper.ToItems(_quest.rewards), Rewards);
            DoCompleteQuest(_quest);
        });
    }

    private void DoCompleteQuest(QuestInfo _quest) {
        Player.Tasks.QuestComplete(_quest);
        OnQuestComplete.Execute(this, _quest);
        if (this.Vehicle) this.Vehicle.Send();
        // The finished quest's slot becomes null, so the call below refills just that slot.
        Tasks.Replace(_quest, null);
        GenerateTasks(false);
    }

    public bool TryRejectQuest(QuestInfo _quest) {
        // If the task list refuses the rejection, the board is left unchanged.
        if (!Player.Tasks.QuestReject(_quest)) return false;
        // The quest stays in its slot with a future time. The view shows it as rejected until
        // RQuestWaiter frees the slot.
        _quest.time = Clocks.time + questRejectWait.EvaluateToInt(new Expression.Arg("L", Player.level));
        OnQuestRejected.Execute(this, _quest);
        // A new waiter starts on each rejection, and each one stops once no timers are left.
        if (ViewObject) ViewObject.StartCoroutine(RQuestWaiter());
        return true;
    }

    private IEnumerator RQuestWaiter() {
        yield return null;
        var waiter = new WaitForSeconds(1f);
        while (true) {
            var gotTimers = false;
            var needUpdate = false;
            var i = Tasks.Length - 1;
            while (i >= 0) {
                var task = Tasks[i];
                // A positive time marks a running rejection timer. -1 marks one that has already
                // ended.
                if (task != null && task.time > 0L) {
                    if (Clocks.time < task.time) {
                        gotTimers = true;
                    } else {
                        task.time = -1L;
                        Tasks[i] = null;
                        needUpdate = true;
                    }
                }
                i--;
            }
            if (needUpdate) GenerateTasks(false);
            // Polling stops once no slot has a running timer.
            if(!gotTimers) yield break;
            yield return waiter;
        }
    }

    public void SpeedUp(QuestInfo _quest) {
        // A quest whose timer has already passed is not charged.
        if (_quest.time < Clocks.time) return;
        Payment.Pay(new Item(Player.Current.Items.Gems.id, GamePricing.SpeedUpPrice(_quest.time)), () => {
        // The slot is freed and refilled only after the payment succeeds.
        Tasks[Tasks.IndexOf(_quest)] = null;
        GenerateTasks(false);
        });
    }


    public void GenerateTasks(bool _overrideExisting = true) {
        if (!IsUnlocked) return;
        var length = TaskCount;
        // When TaskCount changes, quests at indices inside the new length keep their positions,
        // and those beyond it are dropped.
        if (Tasks.Length != length) {
            var copy = Tasks;
            Tasks = new QuestInfo[length];
            for (var i = length - 1; i >= 0; i--) {
                Tasks[i] = copy.Get(i);
            }
        }
        var generated = false;
        for (var i = Tasks.Length - 1; i >= 0; i--) {
            var task = Tasks[i];
            // An existing quest is kept unless _overrideExisting is true and the task list accepts
            // rejecting it. In that case it is replaced with a new quest.
            if (task != null && (!_overrideExisting || !Player.Tasks.QuestReject(task))) continue;
            task = Player.Tasks.AddQuest(TaskGenerator);
            // Unity's integer Random.Range excludes the maximum, so givers are 0 to 11.
            task.questGiver = (byte)UnityEngine.Random.Range(0, 12);
            generated = true;
            Tasks[i] = task;
        }
        // The event fires only if at least one slot got a new quest.
        if (generated) OnGenerateTasks.Execute(this);
    }

    protected override void OnViewEnable() {
        base.OnViewEnable();

        this.Vehicle = this.GetViewComponentInChildren<Vehicle>();
        if (this.Vehicle) {
            this.Vehicle.onReturn += CallAvailable;
            if (IsUnlocked) this.Vehicle.Summon();
        }
        // Timer polling restarts whenever the view appears, because coroutines stop when their
        // GameObject is disabled.
        ViewObject.StartCoroutine(RQuestWaiter());
    }

    private void CallAvailable() {
        OnAvailable.Execute();
    }

    protected override void OnViewDisable() {
        base.OnViewDisable();
        if (this.Vehicle) {
            this.Vehicle.onReturn -= CallAvailable;
        }
        this.Vehicle = null;
    }

    public override JsonObject Serialize() {
        var result = base.Serialize();
        result["t"] = Tasks.Serialize();
        if (Rewards.Count > 0) result["rew"] = Rewards.Serialize();
        return result;
    }

    public override void Deserialize(JsonObject _data) {
        base.Deserialize(_data);
        var tasks = _data.Get<JsonArray>("t", null);
        Tasks = new QuestInfo[tasks.CountSafe()];
        // When no "t" array was saved, this step is skipped.
        if (tasks != null) {
            for (var i = tasks.Count - 1; i >= 0; i--) Tasks[i] = Player.Tasks.AddQuest((JsonObject)tasks[i]);
        }
        Rewards.Clear();
        Rewards.AddRange(_data.Deserialize<Item>("rew"));
        var more = false;
        for (var i = Tasks.Length - 1; i >= 0; i--) {
            var task = Tasks[i];
            // A slot is kept if it holds a quest with no timer or a running one. An expired timer
            // is cleared, its slot is freed, and it counts toward regeneration, as does any slot
            // that is already empty.
            if (task != null && (task.time <= 0L || task.time >= Clocks.time)) continue;
            if (task != null) {
                task.time = -1L;
                Tasks[i] = null;
            }
            more = true;
        }
        if (more) GenerateTasks(false);
    }
}
