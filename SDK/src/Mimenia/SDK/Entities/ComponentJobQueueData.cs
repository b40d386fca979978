/*
 * Runs a crafting queue for one entity. Only the head of jobs has a live end time. Each later job
 * gets its end time when it reaches the front, counted from the previous job's end. Finished jobs
 * merge by item ID into drops, which ClaimDropAll hands to the player's items in one call. IsFull
 * compares only queued jobs with slots, so waiting drops never block new jobs.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // The first job runs, the rest wait; done jobs become drops the player claims. Runs on Clocks.time, so jobs
    // also finish while the game is off. Saved as "jq": { "j": jobs, "d": drops, "s": slots }.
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
            slots = _settings.Slots;
        }

        public bool GotJob() => jobs.Count > 0;

        public bool GotDrop() => drops.Count > 0;

        public bool IsFull => jobs.Count >= slots;

        public int GetQueueSlots() => slots;

        public EntityJob GetCurrentJob() => jobs.Count > 0 ? jobs[0] : null;

        public List<EntityJob> GetJobs() => new List<EntityJob>(jobs);

        public List<EntityJob> GetDrop() => new List<EntityJob>(drops);

        // null when the recipe is missing or the queue is full
        public EntityJob AddJob(ItemCraftData _recipe)
        {
            if (_recipe == null || IsFull) return null;
            var job = new EntityJob(_recipe.Item.id, _recipe.Item.Count, _recipe.Time);
            // Only a job entering an empty queue starts its clock here. A job queued behind others
            // has no end time until Finish promotes it. Example: a 30-unit job added to an empty
            // queue at time 1000 ends at 1030.
            if (jobs.Count == 0) job.endingTime = Clocks.time + job.Duration;
            jobs.Add(job);
            return job;
        }

        public EntityJob AddJob(ItemData _item)
        {
            return AddJob(Settings.GetRecipe(_item.id));
        }

        // finishes the running job now
        public void DoCurrentJob()
        {
            // Passes the current time, so the next job's full duration starts now.
            if (jobs.Count > 0) Finish(Clocks.time);
        }

        private void Finish(long _time)
        {
            var job = jobs[0];
            jobs.RemoveAt(0);
            // Keeps one drop per ID. Finishing 3 of item 5 while a drop of 2 of item 5 waits
            // leaves a single drop of 5. The first job of an ID is itself stored as the drop.
            var drop = drops.Find(d => d.ID == job.ID);
            if (drop != null) drop.Count += job.Count;
            else drops.Add(job);
            if (jobs.Count > 0) jobs[0].endingTime = _time + jobs[0].Duration;
            OnJobDone.Execute(job);
        }

        /// <summary>
        /// Catches up on every job due by now. It passes each job's own end time, so the chain
        /// stays exact after a long gap. Example: the head ends at 100, the next job lasts 30, and
        /// the time is 150. Both finish, the second at 130, and a third would be timed from 130.
        /// </summary>
        public override void Update()
        {
            while (jobs.Count > 0 && jobs[0].endingTime <= Clocks.time) Finish(jobs[0].endingTime);
        }

        // false (and the storage prompt) when the drops do not fit
        public bool ClaimDropAll()
        {
            var items = drops.ConvertAll(d => new Item(d.ID, d.Count));
            // If AddItems fails, the drops are kept whole and the storage-extension window opens.
            // On success all drops are cleared together.
            if (!Entity.Player.Items.AddItems(items, Entity.ViewGameObject, ProcessMethod.Reject, DisplayType.Drop))
            {
                UIExtendStorageInterface.Show();
                return false;
            }
            drops.Clear();
            OnDropsClaimed.Execute(this);
            return true;
        }

        public int SlotPrice(int _slotNo)
        {
            // Slot numbers are 1-based into SlotPrices. Zero, negatives and numbers past the array
            // give 0, which SlotPurchase treats as not for sale. With 3 slots, the next price read
            // is SlotPrices[3].
            return _slotNo > 0 && _slotNo <= Settings.SlotPrices.Length ? Settings.SlotPrices[_slotNo - 1] : 0;
        }

        // buys the next slot for gems; false when it has no price or gems are short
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
            var res = new JsonObject();
            res["j"] = ToJson(jobs);
            res["d"] = ToJson(drops);
            res["s"] = slots;
            _data["jq"] = res;
        }

        private static JsonArray ToJson(List<EntityJob> _list)
        {
            var res = new JsonArray(_list.Count);
            foreach (var job in _list) res.Add(job.Serialize());
            return res;
        }

        public override void Deserialize(JsonObject _data)
        {
            var res = _data.Get("jq", (JsonObject)null);
            if (res == null) return;
            // Keeps the current slot count when "s" is missing. Saved jobs and drops are appended
            // with their saved end times.
            slots = res.Get("s", slots);
            foreach (var o in res.Get("j", new JsonArray(0))) jobs.Add(EntityJob.Deserialize((JsonObject)o));
            foreach (var o in res.Get("d", new JsonArray(0))) drops.Add(EntityJob.Deserialize((JsonObject)o));
        }
    }
}
