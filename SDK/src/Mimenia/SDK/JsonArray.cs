using System.Collections.Generic;

namespace Mimenia.SDK
{
    /// <summary>
    /// A JSON array of values (string, long, double, bool, null, JsonObject, JsonArray).
    /// </summary>
    public class JsonArray : List<object>
    {
        public JsonArray()
        {
        }

        public JsonArray(int _capacity) : base(_capacity)
        {
        }

        public override string ToString()
        {
            return JSONHelper.ToJson(this);
        }
    }
}
