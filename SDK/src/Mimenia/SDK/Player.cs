/*
 * Owns one city's save state: Awake attaches each PlayerStored part as a component and links it
 * back to this Player, and Serialize and Load walk those components to build or read one JSON
 * object. Load runs in fixed stages: own values, then BeforeDeserialize on every part, then
 * Deserialize on every part, then PlayerData, with load events around them. Level-ups come from
 * item changes through CheckLevelUp, which also collects newly unlocked entity types. Saving to
 * PlayerPrefs happens on pause and on quit.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Achievements;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK
{
    // A city and its owner; the first one created is the local player (Current) and the shown one (Active).
    // Save: a JsonObject with each PlayerStored part under its GetNameShort(), own values under "player", and the PlayerData keys.
    public class Player : MonoBehaviour
    {
        public const string SaveKey = "player";

        public static Player Current { get; private set; }
        public static Player Active { get; private set; }

        // The bool: first load of this Player object.
        public static event Action<Player, bool> OnBeforeLoad;
        public static event Action<Player, bool> OnLoaded;
        public static event Action<Player, bool> OnAfterLoaded;
        public static event Action<Player> OnLevelUp;
        public static event Action<Player> OnActiveChanged;
        public static event Action NewBuildingListUpdate;

        public int level = 1;
        public string IMEI;
        public bool Loaded { get; private set; }
        public DateTime LastSave { get; private set; }
        // The day changed between the save and the load.
        public bool IsDateChanged { get; private set; }
        // The day changed since the last load or save.
        public bool IsDateChangedNow { get { return Now.Date != sessionDate; } }

        public PlayerItems Items { get; private set; }
        public Mimenia.SDK.Quests.Tasks Tasks { get; private set; }
        public EntityManager Entities { get; private set; }
        public PlayerAchievements Achievements { get; private set; }
        public ClickerSavedata Clickers { get; private set; }
        public SpecialOfferData SpecialOfferData { get; private set; }
        public PlayerPopulation Population { get; private set; }

        private DateTime sessionDate;
        private bool wasLoaded;
        // Entity types unlocked by a level-up and not built yet.
        private readonly List<int> newBuildings = new List<int>();

        // The game clock as local time.
        private static DateTime Now { get { return DateTimeOffset.FromUnixTimeSeconds(Clocks.time).LocalDateTime; } }

        private void Awake()
        {
            // Only the first Player to wake becomes Current and Active; later ones are shown only
            // through Activate.
            if (Current == null)
                Current = Active = this;

            // Parts load in this order: items, quests, entities, the rest.
            Items = Part<PlayerItems>();
            Tasks = Part<Mimenia.SDK.Quests.Tasks>();
            Entities = Part<EntityManager>();
            Achievements = Part<PlayerAchievements>();
            Clickers = Part<ClickerSavedata>();
            SpecialOfferData = Part<SpecialOfferData>();
            Part<CityBillboard>();
            Part<AreaSavedata>();
            Population = new PlayerPopulation(this);
            // Added here and removed in OnDestroy, so a destroyed Player is no longer called by
            // the static event.
            EntityBase.OnEntityCreate += OnEntityCreate;
        }

        private void OnDestroy()
        {
            EntityBase.OnEntityCreate -= OnEntityCreate;
            // When the shown player is destroyed, display falls back to Current, or to none when
            // Current itself is the one destroyed.
            if (Active == this)
                Active = Current == this ? null : Current;
            if (Current == this)
                Current = null;
        }

        private T Part<T>() where T : PlayerStored
        {
            // Reuses a part already on the GameObject instead of adding a second one; the Player
            // link is set in both cases.
            var part = GetComponent<T>() ?? gameObject.AddComponent<T>();
            part.Player = this;
            return part;
        }

        public bool IsCurrent()
        {
            return Current == this;
        }

        // Shows this player's city.
        public void Activate()
        {
            if (Active == this)
                return;

            // The old player's parts are deactivated while Active still points to it, and this
            // player's parts are activated after the switch.
            if (Active != null)
                Array.ForEach(Active.GetComponents<PlayerStored>(), x => x.OnDeactivated());
            Active = this;
            Array.ForEach(GetComponents<PlayerStored>(), x => x.OnActivated());
            OnActiveChanged.Execute(this);
        }

        public bool IsNewBuilding(int _entityId)
        {
            return newBuildings.Contains(_entityId);
        }

        private void OnEntityCreate(EntityBase _entity)
        {
            // Building the first entity of a new type removes it from the list; only this player's
            // entities count.
            if (_entity.Player == this && newBuildings.Remove(_entity.EntityData.id))
                NewBuildingListUpdate.Execute();
        }

        // Levels up while the experience reaches the next level of the level table.
        internal void CheckLevelUp()
        {
            var exp = Items.Experience.Count;
            var need = DataManager.levelData.GetExpToLevel(level + 1);
            // Loops so one large gain can pass several levels, e.g. level 1 with 250 experience
            // and needs of 100 and 200 for levels 2 and 3 ends at level 3; a negative need or an
            // unfinished load stops it.
            while (Loaded && need >= 0 && exp >= need)
            {
                level++;
                foreach (var entry in EntityDatabase.instance.entries)
                {
                    var data = entry as EntityData;
                    // Each entity type is added at most once, for a shop pack whose level is the
                    // one just reached.
                    if (data != null && !newBuildings.Contains(data.id) && data.shopPacks.Exists(x => x.level == level))
                        newBuildings.Add(data.id);
                }
                NewBuildingListUpdate.Execute();
                OnLevelUp.Execute(this);
                // The shared level-up notice is raised only for the local player.
                if (IsCurrent())
                    PlayerExperience.RaiseLevelUp();
                need = DataManager.levelData.GetExpToLevel(level + 1);
            }
        }

        public JsonObject Serialize()
        {
            var built = new JsonArray();
            foreach (var id in newBuildings)
                built.Add(id);
            // Keys: "lvl" the level, "t" the game clock in Unix seconds, "id" the IMEI, "nb" the
            // newBuildings ids.
            var json = new JsonObject
            {
                { "player", new JsonObject { { "lvl", level }, { "t", Clocks.time }, { "id", IMEI }, { "nb", built } } }
            };
            foreach (var part in GetComponents<PlayerStored>())
            {
                var data = part.Serialize();
                // A part returning null is left out of the save and receives null on Load.
                if (data != null)
                    json[part.GetNameShort()] = data;
            }
            PlayerData.Serialize(this, json);
            return json;
        }

        // Writes the local player's save to PlayerPrefs, while its own city is the one shown.
        public void Save()
        {
            // Viewing another player's city, or saving before the first Load, writes nothing.
            if (!Loaded || !IsCurrent() || Active != this)
                return;

            PlayerPrefs.SetString(SaveKey, JSONHelper.ToJson(Serialize()));
            PlayerPrefs.Save();
            LastSave = Now;
            // Resets the day reference, so IsDateChangedNow counts from this save.
            sessionDate = LastSave.Date;
        }

        // Loads the save kept in PlayerPrefs; false when there is none.
        public bool LoadSaved()
        {
            if (!PlayerPrefs.HasKey(SaveKey))
                return false;

            Load(PlayerPrefs.GetString(SaveKey));
            return true;
        }

        public void Load(string _json)
        {
            // JSONHelper.Parse throws FormatException on bad text before any state changes.
            Load(JSONHelper.Parse(_json));
        }

        // Every part is cleared (BeforeDeserialize), then given its data (null when absent).
        public void Load(JsonObject _data)
        {
            var firstLoad = !wasLoaded;
            // Loaded stays false while parts are read, so Save and CheckLevelUp do nothing during
            // the load.
            Loaded = false;
            OnBeforeLoad.Execute(this, firstLoad);

            // A missing "player" object gives null, and Get on null returns the defaults: level 1,
            // a new random IMEI and a LastSave of now.
            var own = _data.Get("player", (JsonObject)null);
            level = own.Get("lvl", 1);
            IMEI = own.Get("id", Guid.NewGuid().ToString("N"));
            var saved = own.Get("t", 0L);
            // Times are Unix seconds; 0 means no time was saved.
            LastSave = saved != 0L ? DateTimeOffset.FromUnixTimeSeconds(saved).LocalDateTime : Now;
            IsDateChanged = LastSave.Date != Now.Date;
            newBuildings.Clear();
            foreach (var id in own.Get("nb", new JsonArray()))
                newBuildings.Add(id.Cast(0));

            // Two separate passes, so every part has had BeforeDeserialize before the first
            // Deserialize runs.
            var parts = GetComponents<PlayerStored>();
            foreach (var part in parts)
            {
                part.Player = this;
                part.BeforeDeserialize();
            }
            foreach (var part in parts)
                part.Deserialize(_data.Get(part.GetNameShort(), (JsonObject)null));
            PlayerData.Deserialize(this, _data);

            sessionDate = Now.Date;
            // wasLoaded stays true from here on, so later loads report firstLoad as false.
            wasLoaded = Loaded = true;
            OnLoaded.Execute(this, firstLoad);
            OnAfterLoaded.Execute(this, firstLoad);
            NewBuildingListUpdate.Execute();
        }

        private void OnApplicationPause(bool _paused)
        {
            // Only going into pause saves; resuming does nothing.
            if (_paused)
                Save();
        }

        private void OnApplicationQuit()
        {
            Save();
        }
    }
}
