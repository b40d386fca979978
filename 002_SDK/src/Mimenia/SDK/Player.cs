using System;
using System.Collections.Generic;
using Mimenia.SDK.Achievements;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// A city and its owner. The first Player created is the local one (Current) and the shown one
    /// (Active). Its parts are the PlayerStored components on its GameObject (added in Awake when
    /// missing); the save is a JsonObject with each part under its GetNameShort() key, the
    /// player's own values under "player" and the PlayerData keys.
    /// </summary>
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key of the local player's save.
        /// </summary>
        public const string SaveKey = "player";

        private const string OwnKey = "player";

        public static Player Current { get; private set; }
        public static Player Active { get; private set; }

        /// <summary>
        /// Player and first-load flag (the first load of this Player object), before the parts
        /// read their data.
        /// </summary>
        public static event Action<Player, bool> OnBeforeLoad;
        public static event Action<Player, bool> OnLoaded;
        public static event Action<Player, bool> OnAfterLoaded;
        public static event Action<Player> OnLevelUp;
        public static event Action<Player> OnActiveChanged;
        public static event Action NewBuildingListUpdate;

        public int level = 1;

        /// <summary>
        /// The player's id (kept in the save).
        /// </summary>
        public string IMEI;

        public bool Loaded { get; private set; }

        /// <summary>
        /// When the loaded data was saved (the load time for a new player).
        /// </summary>
        public DateTime LastSave { get; private set; }

        /// <summary>
        /// The day changed between the save and the load.
        /// </summary>
        public bool IsDateChanged { get; private set; }

        /// <summary>
        /// The day changed since the last load or save.
        /// </summary>
        public bool IsDateChangedNow
        {
            get { return Now.Date != sessionDate; }
        }

        /// <summary>
        /// The game clock (Clocks.time) as local time.
        /// </summary>
        private static DateTime Now
        {
            get { return DateTimeOffset.FromUnixTimeSeconds(Clocks.time).LocalDateTime; }
        }

        public PlayerItems Items { get; private set; }
        public Mimenia.SDK.Quests.Tasks Tasks { get; private set; }
        public EntityManager Entities { get; private set; }
        public PlayerAchievements Achievements { get; private set; }
        public ClickerSavedata Clickers { get; private set; }
        public SpecialOfferData SpecialOfferData { get; private set; }
        public CityBillboard CityBillboard { get; private set; }
        public PlayerPopulation Population { get; private set; }

        private DateTime sessionDate;
        private bool wasLoaded;
        private readonly List<int> newBuildings = new List<int>();

        protected virtual void Awake()
        {
            if (Current == null)
            {
                Current = this;
                Active = this;
            }

            // Deserialize runs in this order: items, quests, entities, the rest.
            Items = Part<PlayerItems>();
            Tasks = Part<Mimenia.SDK.Quests.Tasks>();
            Entities = Part<EntityManager>();
            Achievements = Part<PlayerAchievements>();
            Clickers = Part<ClickerSavedata>();
            SpecialOfferData = Part<SpecialOfferData>();
            CityBillboard = Part<CityBillboard>();
            Part<AreaSavedata>();
            Population = new PlayerPopulation(this);

            foreach (var part in GetComponents<PlayerStored>())
                part.Player = this;

            EntityBase.OnEntityCreate += OnEntityCreate;
        }

        protected virtual void OnDestroy()
        {
            EntityBase.OnEntityCreate -= OnEntityCreate;
            if (Active == this)
                Active = Current == this ? null : Current;
            if (Current == this)
                Current = null;
        }

        private T Part<T>() where T : PlayerStored
        {
            var part = GetComponent<T>() ?? gameObject.AddComponent<T>();
            part.Player = this;
            return part;
        }

        public bool IsCurrent()
        {
            return Current == this;
        }

        /// <summary>
        /// Shows this player's city: the parts of the one shown before are deactivated.
        /// </summary>
        public void Activate()
        {
            if (Active == this)
                return;

            var previous = Active;
            Active = this;
            if (previous != null)
            {
                foreach (var part in previous.GetComponents<PlayerStored>())
                    part.OnDeactivated();
            }
            foreach (var part in GetComponents<PlayerStored>())
                part.OnActivated();

            OnActiveChanged.Execute(this);
        }

        /// <summary>
        /// Entity types unlocked by a level-up that the player has not built yet.
        /// </summary>
        public bool IsNewBuilding(int _entityId)
        {
            return newBuildings.Contains(_entityId);
        }

        private void OnEntityCreate(EntityBase _entity)
        {
            if (_entity.Player == this && _entity.EntityData != null && newBuildings.Remove(_entity.EntityData.id))
                NewBuildingListUpdate.Execute();
        }

        private void AddNewBuildings(int _level)
        {
            if (EntityDatabase.instance == null)
                return;

            foreach (var entry in EntityDatabase.instance.entries)
            {
                var data = entry as EntityData;
                if (data == null || newBuildings.Contains(data.id))
                    continue;
                if (data.shopPacks.Exists(x => x.level == _level))
                    newBuildings.Add(data.id);
            }
            NewBuildingListUpdate.Execute();
        }

        /// <summary>
        /// Raises the level while the experience reaches the next level of the level table.
        /// </summary>
        internal void CheckLevelUp()
        {
            var table = DataManager.levelData;
            if (table == null || !Loaded)
                return;

            var exp = Items.Experience.Count;
            while (true)
            {
                var need = table.GetExpToLevel(level + 1);
                if (need < 0 || exp < need)
                    break;

                level++;
                AddNewBuildings(level);
                OnLevelUp.Execute(this);
                if (IsCurrent())
                    PlayerExperience.RaiseLevelUp();
            }
        }

        public JsonObject Serialize()
        {
            var own = new JsonObject();
            own["lvl"] = level;
            own["t"] = Clocks.time;
            own["id"] = IMEI;
            var built = new JsonArray(newBuildings.Count);
            foreach (var id in newBuildings)
                built.Add(id);
            own["nb"] = built;

            var json = new JsonObject();
            json[OwnKey] = own;
            foreach (var part in GetComponents<PlayerStored>())
            {
                try
                {
                    var data = part.Serialize();
                    if (data != null)
                        json[part.GetNameShort()] = data;
                }
                catch (Exception e)
                {
                    Debug.LogError("Saving " + part.GetNameFull() + " failed: " + e);
                }
            }
            PlayerData.Serialize(this, json);
            return json;
        }

        /// <summary>
        /// Writes the local player's save to PlayerPrefs; only while its own city is the one shown.
        /// </summary>
        public bool Save()
        {
            if (!Loaded || !IsCurrent() || Active != this)
                return false;

            PlayerPrefs.SetString(SaveKey, JSONHelper.ToJson(Serialize()));
            PlayerPrefs.Save();
            LastSave = Now;
            sessionDate = LastSave.Date;
            return true;
        }

        /// <summary>
        /// Loads the save kept in PlayerPrefs; false when there is none.
        /// </summary>
        public bool LoadSaved()
        {
            if (!PlayerPrefs.HasKey(SaveKey))
                return false;

            Load(PlayerPrefs.GetString(SaveKey));
            return true;
        }

        public void Load(string _json)
        {
            Load(JSONHelper.Parse(_json));
        }

        /// <summary>
        /// Raises OnBeforeLoad, clears every part (BeforeDeserialize), hands each part its data
        /// (null when absent), then raises OnLoaded and OnAfterLoaded.
        /// </summary>
        public void Load(JsonObject _data)
        {
            var firstLoad = !wasLoaded;
            Loaded = false;
            OnBeforeLoad.Execute(this, firstLoad);

            var own = _data.Get(OwnKey, (JsonObject)null);
            level = Math.Max(1, own.Get("lvl", 1));
            IMEI = own.Get("id", (string)null);
            if (string.IsNullOrEmpty(IMEI))
                IMEI = Guid.NewGuid().ToString("N");

            var saved = own.Get("t", 0L);
            LastSave = saved != 0L ? DateTimeOffset.FromUnixTimeSeconds(saved).LocalDateTime : Now;
            IsDateChanged = saved != 0L && LastSave.Date != Now.Date;

            newBuildings.Clear();
            var built = own.Get("nb", (JsonArray)null);
            if (built != null)
            {
                foreach (var id in built)
                    newBuildings.Add(id.Cast(0));
            }

            var parts = GetComponents<PlayerStored>();
            foreach (var part in parts)
            {
                part.Player = this;
                part.BeforeDeserialize();
            }
            foreach (var part in parts)
            {
                try
                {
                    part.Deserialize(_data.Get(part.GetNameShort(), (JsonObject)null));
                }
                catch (Exception e)
                {
                    Debug.LogError("Loading " + part.GetNameFull() + " failed: " + e);
                }
            }
            PlayerData.Deserialize(this, _data);

            sessionDate = Now.Date;
            wasLoaded = true;
            Loaded = true;
            OnLoaded.Execute(this, firstLoad);
            OnAfterLoaded.Execute(this, firstLoad);
            NewBuildingListUpdate.Execute();
        }

        private void OnApplicationPause(bool _paused)
        {
            if (_paused)
                Save();
        }

        private void OnApplicationQuit()
        {
            Save();
        }
    }
}
