/*
 * Stores the city name for a player and announces it through the static OnNameLoad whenever the
 * name is loaded or renamed for the active player, or when the player becomes active.
 */
using System;

namespace Mimenia.SDK
{
    // The city's name, given in the rename window; OnNameLoad gives the HUD the name of the city shown.
    public class CityBillboard : PlayerStored
    {
        public const string NameShort = "cb";
        public const string NameFull = "CityBillboard";

        public static event Action<string> OnNameLoad;

        public string CityName = string.Empty;

        public override JsonObject Serialize()
        {
            return new JsonObject { { "n", CityName } };
        }

        public override void Deserialize(JsonObject _data)
        {
            CityName = _data.Get("n", string.Empty);
            // Other players' names load without an event, so the HUD keeps showing the active
            // city's name.
            if (Player == Player.Active)
                OnNameLoad.Execute(CityName);
        }

        public void Rename(string _name)
        {
            CityName = _name;
            if (Player == Player.Active)
                OnNameLoad.Execute(CityName);
        }

        public override void OnActivated()
        {
            OnNameLoad.Execute(CityName);
        }
    }
}
