using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Quest manager part of a player: keeps the quests its givers hold, follows their progress from
    /// the player's items and completes, rejects or cancels them. The givers save their own quests
    /// and register them again on load.
    /// </summary>
    public abstract class TaskManagerBasic : PlayerStored
    {
        private readonly List<QuestInfo> activeQuests = new List<QuestInfo>();

        public List<QuestInfo> ActiveQuests
        {
            get { return activeQuests; }
        }

        /// <summary>
        /// Raised when a quest is added, activated, completed, dropped or becomes ready or unready.
        /// </summary>
        public event Action OnUpdate;

        /// <summary>
        /// Quests are shown only for the city on screen.
        /// </summary>
        public virtual bool IsAvailable
        {
            get { return Player != null && ReferenceEquals(Player.Active, Player); }
        }

        public abstract QuestType GetQuestType();

        protected virtual void Awake()
        {
            if (Player == null) Player = GetComponent<Player>();
        }

        protected virtual void OnEnable()
        {
            PlayerItems.ItemsUpdatedEventGlobal += OnItemsUpdated;
        }

        protected virtual void OnDisable()
        {
            PlayerItems.ItemsUpdatedEventGlobal -= OnItemsUpdated;
        }

        public QuestInfo AddQuest(QuestInfo _quest)
        {
            return AddQuest(_quest, false);
        }

        /// <summary>
        /// Registers a quest once. A completed or rejected quest is given back without being tracked.
        /// </summary>
        protected QuestInfo AddQuest(QuestInfo _quest, bool _loaded)
        {
            if (_quest == null) return null;
            if (activeQuests.Contains(_quest) || _quest.state == QuestState.Complete || _quest.state == QuestState.Rejected)
                return _quest;

            _quest.manager = this;
            foreach (var task in _quest.tasks)
            {
                if (!_loaded || !QuestConnections.NeedSaveProgress(task.type))
                    task.progress = QuestConnections.GetTaskProgress(task);
                task.lastSeen = task.IsItem && Player != null ? Player.Items.ItemCount(task.itemID) : -1;
            }

            activeQuests.Add(_quest);
            Activate(_quest, _loaded);
            _quest.lastReady = _quest.ready;
            OnUpdate.Execute();
            return _quest;
        }

        private bool Activate(QuestInfo _quest, bool _loaded)
        {
            if (!QuestConnections.CheckQuestGiverUnlock(_quest.type, _quest.questGiver))
            {
                if (_quest.state != QuestState.Pending)
                {
                    _quest.state = QuestState.Pending;
                    QuestConnections.SetPending(_quest);
                }
                return false;
            }
            _quest.state = QuestState.Active;
            if (_loaded) QuestConnections.SetActiveOnLoad(_quest);
            else QuestConnections.SetActive(_quest);
            return true;
        }

        /// <summary>
        /// Hands a quest in (its items and rewards are exchanged by the caller). False when the
        /// quest is already over or the hand-in hook refuses it.
        /// </summary>
        public bool QuestComplete(QuestInfo _quest)
        {
            if (_quest == null || _quest.state == QuestState.Complete || _quest.state == QuestState.Rejected)
                return false;
            if (!QuestConnections.SetDone(_quest))
                return false;

            _quest.state = QuestState.Complete;
            activeQuests.Remove(_quest);
            OnQuestCompleted(_quest);
            OnUpdate.Execute();
            return true;
        }

        /// <summary>
        /// The player declines a quest; premade quests cannot be skipped.
        /// </summary>
        public bool QuestReject(QuestInfo _quest)
        {
            if (_quest == null || !_quest.IsSkipable) return false;
            Drop(_quest);
            return true;
        }

        /// <summary>
        /// The giver drops a quest (it left, or was given another one).
        /// </summary>
        public void QuestCancel(QuestInfo _quest)
        {
            if (_quest != null) Drop(_quest);
        }

        private void Drop(QuestInfo _quest)
        {
            if (_quest.state != QuestState.Complete) _quest.state = QuestState.Rejected;
            if (activeQuests.Remove(_quest)) OnUpdate.Execute();
        }

        protected virtual void OnQuestCompleted(QuestInfo _quest)
        {
        }

        /// <summary>
        /// Follows the item tasks: get/sell progress is the count held, use progress grows with
        /// every item spent. Pending quests are activated once their giver unlocks.
        /// </summary>
        private void OnItemsUpdated(Player _player, int _id, int _count)
        {
            if (_player != Player) return;

            bool changed = false;
            for (int i = activeQuests.Count - 1; i >= 0; i--)
            {
                QuestInfo quest = activeQuests[i];
                foreach (var task in quest.tasks)
                {
                    if (!task.IsItem || task.itemID != _id) continue;
                    int held = Player.Items.ItemCount(_id);
                    if (task.type == QuestTaskType.Items_Use)
                    {
                        if (task.lastSeen > held) task.progress += task.lastSeen - held;
                    }
                    else task.progress = held;
                    task.lastSeen = held;
                }

                if (quest.state == QuestState.Pending && Activate(quest, false)) changed = true;

                bool ready = quest.ready;
                if (ready != quest.lastReady)
                {
                    quest.lastReady = ready;
                    changed = true;
                }
            }
            if (changed) OnUpdate.Execute();
        }

        /// <summary>
        /// The givers register their quests again while loading.
        /// </summary>
        public override void BeforeDeserialize()
        {
            activeQuests.Clear();
        }
    }
}
