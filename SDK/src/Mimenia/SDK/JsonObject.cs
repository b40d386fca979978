using System.Collections.Generic;

namespace Mimenia.SDK
{
    /// <summary>
    /// A JSON object: string keys to values (string, long, double, bool, null, JsonObject, JsonArray).
    /// ToString() gives the JSON text; JSONHelper.Parse reads it back.
    /// </summary>
    public class JsonObject : Dictionary<string, object>
    {
        public JsonObject()
        {
        }

        public JsonObject(int _capacity) : base(_capacity)
        {
        }

        public override string ToString()
        {
            return JSONHelper.ToJson(this);
        }
    }
}
