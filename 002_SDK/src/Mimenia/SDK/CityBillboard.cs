using System;

namespace Mimenia.SDK
{
    /// <summary>
    /// The city's name, kept with the player; OnNameLoad tells the HUD the name of the city shown.
    /// </summary>
    public class CityBillboard : PlayerStored
    {
        public const string NameShort = "cb";
        public const string NameFull = "CityBillboard";

        public static event Action<string> OnNameLoad;

        public string CityName = string.Empty;

        public override JsonObject Serialize()
        {
            if (string.IsNullOrEmpty(CityName))
                return null;

            var json = new JsonObject();
            json["n"] = CityName;
            return json;
        }

        public override void Deserialize(JsonObject _data)
        {
            CityName = _data.Get("n", string.Empty);
            if (Player == Player.Active)
                OnNameLoad.Execute(CityName);
        }

        public override void OnActivated()
        {
            OnNameLoad.Execute(CityName);
        }
    }
}
