using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Production queue of an entity: the first job runs, the rest wait; finished jobs become drops
    /// that the player claims. Time runs on Clocks.time, so jobs also finish while away.
    /// Saved under "jq": { "j": jobs, "d": drops, "s": slots }.
    /// </summary>
    public class ComponentJobQueueData : EntityComponentData
    {
        private readonly List<EntityJob> jobs = new List<EntityJob>();
        private readonly List<EntityJob> drops = new List<EntityJob>();
        private int slots;

        public ComponentJobQueue Settings { get; private set; }

        public event Action<ComponentJobQueueData> OnDropsClaimed;
        public event Action<EntityJob> OnJobDone;

        public ComponentJobQueueData(EntityBase _entity, ComponentJobQueue _settings) : base(_entity)
        {
            Settings = _settings;
            slots = Mathf.Max(1, _settings.Slots);
        }

        public bool GotJob()
        {
            return jobs.Count > 0;
        }

        public bool GotDrop()
        {
            return drops.Count > 0;
        }

        public bool IsFull { get { return jobs.Count >= slots; } }

        public int GetQueueSlots()
        {
            return slots;
        }

        public EntityJob GetCurrentJob()
        {
            return jobs.Count > 0 ? jobs[0] : null;
        }

        /// <summary>All jobs, the running one first.</summary>
        public List<EntityJob> GetJobs()
        {
            return new List<EntityJob>(jobs);
        }

        public List<EntityJob> GetDrop()
        {
            return new List<EntityJob>(drops);
        }

        /// <summary>Queues the recipe; null when it is missing or the queue is full.</summary>
        public EntityJob AddJob(ItemCraftData _recipe)
        {
            if (_recipe == null || _recipe.Item == null || IsFull) return null;
            var job = new EntityJob(_recipe);
            if (jobs.Count == 0) job.Begin(Clocks.time);
            jobs.Add(job);
            return job;
        }

        public EntityJob AddJob(ItemData _item)
        {
            return _item != null ? AddJob(Settings.GetRecipe(_item.id)) : null;
        }

        /// <summary>Finishes the running job now.</summary>
        public void DoCurrentJob()
        {
            var job = GetCurrentJob();
            if (job != null) Finish(job, Clocks.time);
        }

        private void Finish(EntityJob _job, long _time)
        {
            jobs.Remove(_job);
            var drop = drops.Find(d => d.ID == _job.ID);
            if (drop != null) drop.Count += _job.Count;
            else drops.Add(_job);
            var next = GetCurrentJob();
            if (next != null) next.Begin(_time);
            OnJobDone.Execute(_job);
        }

        public override void Update()
        {
            var job = GetCurrentJob();
            var now = Clocks.time;
            while (job != null && job.endingTime <= now)
            {
                Finish(job, job.endingTime);
                job = GetCurrentJob();
            }
        }

        /// <summary>Gives every drop to the player; false (storage prompt) when they do not fit.</summary>
        public bool ClaimDropAll()
        {
            if (drops.Count == 0) return false;
            var items = new List<Item>(drops.Count);
            foreach (var d in drops) items.Add(new Item(d.ID, d.Count));
            if (!Entity.Player.Items.AddItems(items, Entity.ViewGameObject, ProcessMethod.Reject, DisplayType.Drop))
            {
                UIExtendStorageInterface.Show();
                return false;
            }
            drops.Clear();
            OnDropsClaimed.Execute(this);
            return true;
        }

        /// <summary>Gem price of slot number _slotNo (1-based); 0 when it cannot be bought.</summary>
        public int SlotPrice(int _slotNo)
        {
            var i = _slotNo - 1;
            return i >= 0 && i < Settings.SlotPrices.Length ? Settings.SlotPrices[i] : 0;
        }

        /// <summary>Buys the next slot for gems; false when it has no price or gems are short.</summary>
        public bool SlotPurchase()
        {
            var price = SlotPrice(slots + 1);
            var items = Entity.Player.Items;
            if (price <= 0 || items.ItemCount(items.Gems.id) < price) return false;
            items.RemoveItem(items.Gems.id, price);
            slots++;
            return true;
        }

        public override void Serialize(JsonObject _data)
        {
            if (jobs.Count == 0 && drops.Count == 0 && slots == Mathf.Max(1, Settings.Slots)) return;
            var res = new JsonObject();
            var j = new JsonArray(jobs.Count);
            foreach (var job in jobs) j.Add(job.Serialize());
            var d = new JsonArray(drops.Count);
            foreach (var drop in drops) d.Add(drop.Serialize());
            res["j"] = j;
            res["d"] = d;
            res["s"] = slots;
            _data["jq"] = res;
        }

        public override void Deserialize(JsonObject _data)
        {
            var res = _data.Get("jq", (JsonObject)null);
            if (res == null) return;
            jobs.Clear();
            drops.Clear();
            slots = Mathf.Max(slots, res.Get("s", slots));
            var j = res.Get("j", (JsonArray)null);
            if (j != null) foreach (var o in j) jobs.Add(EntityJob.Deserialize((JsonObject)o));
            var d = res.Get("d", (JsonArray)null);
            if (d != null) foreach (var o in d) drops.Add(EntityJob.Deserialize((JsonObject)o));
            var current = GetCurrentJob();
            if (current != null && !current.IsStarted) current.Begin(Clocks.time);
        }
    }
}
