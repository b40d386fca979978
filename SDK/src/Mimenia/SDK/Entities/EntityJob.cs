using System;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;

namespace Mimenia.SDK.Entities
{
    // A production job (and, once done, a drop): Count of item ID in Duration s; endingTime is set when it runs.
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

        public ItemData AsItem => ItemDatabase.instance[ID];

        // seconds left; a waiting job shows its whole duration
        public long Timer => endingTime > 0 ? Math.Max(0L, endingTime - Clocks.time) : Duration;

        public JsonObject Serialize()
        {
            var res = new JsonObject();
            res["i"] = ID;
            res["c"] = Count;
            res["t"] = Duration;
            res["e"] = endingTime;
            return res;
        }

        public static EntityJob Deserialize(JsonObject _data)
        {
            return new EntityJob(_data.Get("i", 0), _data.Get("c", 1), _data.Get("t", 0)) { endingTime = _data.Get("e", 0L) };
        }
    }
}
