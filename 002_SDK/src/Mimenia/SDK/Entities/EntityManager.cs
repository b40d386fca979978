using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The player's entities (Player.Entities): registry, look-ups, entities kept in storage, and
    /// the save part that writes and rebuilds them all. Entity coroutines run on it (Controller).
    /// Save format: { "e": [ entity data: "eid" entry id, "pos" {x,z}, "uid", "es", ... ], "st": [ stored entry ids ] }.
    /// </summary>
    public class EntityManager : PlayerStored
    {
        public const string NameShort = "ent";
        public const string NameFull = "Entities";

        private readonly List<EntityBase> entities = new List<EntityBase>();
        private readonly List<EntityData> storage = new List<EntityData>();
        private ushort nextId = 1;

        /// <summary>True while Deserialize creates the saved entities.</summary>
        public bool IsLoading { get; private set; }

        internal ushort TakeID(JsonObject _json)
        {
            var id = _json != null ? _json.Get("uid", 0) : 0;
            if (id <= 0 || id > ushort.MaxValue || GetEntityByID((ushort)id) != null)
            {
                while (nextId == 0 || GetEntityByID(nextId) != null) nextId++;
                id = nextId;
            }
            if (id >= nextId) nextId = (ushort)(id + 1);
            return (ushort)id;
        }

        internal void Register(EntityBase _entity)
        {
            entities.Add(_entity);
        }

        internal void Unregister(EntityBase _entity)
        {
            entities.Remove(_entity);
        }

        public EntityBase GetEntity(EntityData _data)
        {
            return entities.Find(e => Equals(e.EntityData, _data));
        }

        public EntityBase GetEntity(string _name)
        {
            return entities.Find(e => e.EntityData != null && e.EntityData.name == _name);
        }

        public T GetEntity<T>() where T : class
        {
            foreach (var e in entities)
            {
                var result = e as T;
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>A new list of the entities that are T (a class or an interface).</summary>
        public List<T> GetEntities<T>() where T : class
        {
            var result = new List<T>();
            foreach (var e in entities)
            {
                var item = e as T;
                if (item != null) result.Add(item);
            }
            return result;
        }

        public List<EntityBase> GetEntities(EntityCategory _category)
        {
            return entities.FindAll(e => e.EntityData.Category == _category);
        }

        public List<EntityBase> GetEntities(EntityData _data)
        {
            return entities.FindAll(e => Equals(e.EntityData, _data));
        }

        public List<EntityBase> GetEntities()
        {
            return new List<EntityBase>(entities);
        }

        public EntityBase GetEntityByID(ushort _id)
        {
            return entities.Find(e => e.ID == _id);
        }

        /// <summary>1-based number of the entity among those of the same entry.</summary>
        public int GetEntityNo(EntityBase _entity)
        {
            return GetEntities(_entity.EntityData).IndexOf(_entity) + 1;
        }

        public List<EntityData> GetEntitiesInStorage(EntityCategory _category)
        {
            return storage.FindAll(d => d.Category == _category);
        }

        public List<EntityData> GetEntitiesInStorage(int _id)
        {
            return storage.FindAll(d => d.id == _id);
        }

        public void RemoveEntityFromStorage(EntityData _data)
        {
            storage.Remove(_data);
        }

        /// <summary>Entities show their views only while their player's city is the one shown.</summary>
        public bool ShowsViews { get { return isActiveAndEnabled && (Player == null || Player.Active == Player); } }

        public override void OnActivated()
        {
            foreach (var e in GetEntities()) e.ViewObjectCreate();
        }

        public override void OnDeactivated()
        {
            foreach (var e in GetEntities()) e.ViewObjectDestroy();
        }

        private void Update()
        {
            for (var i = entities.Count - 1; i >= 0; i--)
            {
                if (i < entities.Count) entities[i].Tick();
            }
        }

        /// <summary>Destroys every entity (as a clearing) and empties the storage.</summary>
        public void Clear()
        {
            foreach (var e in GetEntities()) e.Destroy(true, true);
            entities.Clear();
            storage.Clear();
            nextId = 1;
        }

        public override JsonObject Serialize()
        {
            var list = new JsonArray(entities.Count);
            foreach (var e in entities)
            {
                if (!e.IsTemporary) list.Add(e.Serialize());
            }
            var res = new JsonObject();
            res["e"] = list;
            if (storage.Count > 0)
            {
                var stored = new JsonArray(storage.Count);
                foreach (var d in storage) stored.Add(d.id);
                res["st"] = stored;
            }
            return res;
        }

        public override void Deserialize(JsonObject _data)
        {
            Clear();
            if (_data == null) return;
            var created = new List<EntityBase>();
            IsLoading = true;
            try
            {
                var list = _data.Get("e", (JsonArray)null);
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        var json = item as JsonObject;
                        if (json == null) continue;
                        var data = EntityDatabase.instance[json.Get("eid", -1)];
                        // A builder is saved with the entry it was copied from ("bid").
                        var proto = json.ContainsKey("bid") ? EntityDatabase.instance[json.Get("bid", -1)] : data;
                        if (data == null || proto == null)
                        {
                            UnityEngine.Debug.LogWarning("Unknown entity in save: " + json.Get("eid", -1));
                            continue;
                        }
                        var entity = EntityBase.Create(proto.behaviour, proto, data, Vector3.zero, json, this);
                        if (entity != null) created.Add(entity);
                    }
                }
                var stored = _data.Get("st", (JsonArray)null);
                if (stored != null)
                {
                    foreach (var item in stored)
                    {
                        var data = EntityDatabase.instance[item.Cast(-1)];
                        if (data != null) storage.Add(data);
                    }
                }
            }
            finally
            {
                IsLoading = false;
            }
            // Started only once all exist, so entities may look each other up in Start.
            foreach (var e in created) e.Begin();
            if (!ShowsViews) return;
            foreach (var e in created) e.ViewObjectCreate();
        }
    }
}
