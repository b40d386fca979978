using System;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// One production job of a job queue (and, once finished, one drop): Count of item ID made in
    /// Duration seconds; endingTime is set when the job becomes the running one.
    /// </summary>
    public class EntityJob
    {
        public int ID { get; private set; }
        public int Count { get; set; }
        public int Duration { get; private set; }
        public long endingTime { get; set; }

        public EntityJob(int _id, int _count, int _duration)
        {
            ID = _id;
            Count = _count;
            Duration = _duration;
        }

        public EntityJob(ItemCraftData _recipe) : this(_recipe.Item.id, (int)_recipe.Item.Count, _recipe.Time)
        {
        }

        public bool IsStarted { get { return endingTime > 0; } }

        public ItemData AsItem { get { return ItemDatabase.instance[ID]; } }

        /// <summary>Seconds left; a waiting job shows its whole duration.</summary>
        public long Timer { get { return IsStarted ? Math.Max(0L, endingTime - Clocks.time) : Duration; } }

        public void Begin(long _time)
        {
            endingTime = _time + Duration;
        }

        public JsonObject Serialize()
        {
            var res = new JsonObject();
            res["i"] = ID;
            res["c"] = Count;
            res["t"] = Duration;
            if (endingTime > 0) res["e"] = endingTime;
            return res;
        }

        public static EntityJob Deserialize(JsonObject _data)
        {
            return new EntityJob(_data.Get("i", 0), _data.Get("c", 1), _data.Get("t", 0)) { endingTime = _data.Get("e", 0L) };
        }
    }
}
