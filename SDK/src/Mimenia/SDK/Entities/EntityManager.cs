/*
 * Owns the player's live entities and a list of stored entry definitions. It hands out unique
 * ushort IDs, ticks every entity each frame, and saves and rebuilds them. Loading destroys current
 * entities, creates all saved ones while IsLoading holds back their Start, and only then starts
 * and shows them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Player.Entities: the player's entities and stored entity types; saved as
    // { "e": [ { "eid": entry id, "pos": {x,z}, "uid", "es", ...entity data } ], "st": [ stored entry ids ] }.
    public class EntityManager : PlayerStored
    {
        public const string NameShort = "ent";
        public const string NameFull = "Entities";

        private readonly List<EntityBase> entities = new List<EntityBase>();
        private readonly List<EntityData> storage = new List<EntityData>();
        /// <summary>
        /// Next candidate ID; 0 is never handed out.
        /// </summary>
        private ushort nextId = 1;

        public bool IsLoading { get; private set; }

        /// <summary>
        /// A saved uid is kept when it lies in 1..65535 and no live entity holds it. Otherwise the
        /// first free value from nextId up is taken. nextId then moves past the chosen ID: a saved
        /// uid of 7 with nextId 3 gives 7 and sets nextId to 8. Past 65535 the ushort wraps to 0,
        /// which the search skips.
        /// </summary>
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

        public EntityBase GetEntity(EntityData _data) => entities.Find(e => Equals(e.EntityData, _data));

        public EntityBase GetEntity(string _name) => entities.Find(e => e.EntityData.name == _name);

        public T GetEntity<T>() where T : class => entities.Find(e => e is T) as T;

        public List<T> GetEntities<T>() where T : class => entities.FindAll(e => e is T).ConvertAll(e => e as T);

        public List<EntityBase> GetEntities(EntityCategory _category) => entities.FindAll(e => e.EntityData.Category == _category);

        public List<EntityBase> GetEntities(EntityData _data) => entities.FindAll(e => Equals(e.EntityData, _data));

        public List<EntityBase> GetEntities() => new List<EntityBase>(entities);

        public EntityBase GetEntityByID(ushort _id) => entities.Find(e => e.ID == _id);

        /// <summary>
        /// 1-based order among entities of the same entry, or 0 when the entity is not registered.
        /// </summary>
        public int GetEntityNo(EntityBase _entity) => GetEntities(_entity.EntityData).IndexOf(_entity) + 1;

        public List<EntityData> GetEntitiesInStorage(EntityCategory _category) => storage.FindAll(d => d.Category == _category);

        public List<EntityData> GetEntitiesInStorage(int _id) => storage.FindAll(d => d.id == _id);

        public void RemoveEntityFromStorage(EntityData _data)
        {
            storage.Remove(_data);
        }

        private void Update()
        {
            // Runs backwards and re-checks the index in case ticks remove entities from the list.
            for (var i = entities.Count - 1; i >= 0; i--)
                if (i < entities.Count) entities[i].Tick();
        }

        public override JsonObject Serialize()
        {
            var list = new JsonArray(entities.Count);
            foreach (var e in entities)
                if (!e.IsTemporary) list.Add(e.Serialize());
            var stored = new JsonArray(storage.Count);
            foreach (var d in storage) stored.Add(d.id);
            var res = new JsonObject();
            res["e"] = list;
            res["st"] = stored;
            return res;
        }

        // Rebuilds every entity; all are created before any starts, then shown.
        public override void Deserialize(JsonObject _data)
        {
            // Existing entities are destroyed as a map clear with their views removed. nextId
            // restarts at 1 so saved IDs can be reused.
            foreach (var e in GetEntities()) e.Destroy(true, true);
            storage.Clear();
            nextId = 1;
            var created = new List<EntityBase>();
            IsLoading = true;
            try
            {
                foreach (var item in _data.Get("e", new JsonArray(0)))
                {
                    var json = (JsonObject)item;
                    var data = EntityDatabase.instance[json.Get("eid", -1)];
                    // a builder is saved with the entry it was copied from ("bid")
                    var proto = json.ContainsKey("bid") ? EntityDatabase.instance[json.Get("bid", -1)] : data;
                    // Entries with an unknown eid or bid are skipped. Position starts at zero and
                    // is replaced by the saved "pos" when Create deserializes.
                    var entity = data != null && proto != null ? EntityBase.Create(proto.behaviour, proto, data, Vector3.zero, json, this) : null;
                    if (entity != null) created.Add(entity);
                }
            }
            finally
            {
                // Reset in finally, so a throwing Create cannot leave the manager stuck in
                // loading.
                IsLoading = false;
            }
            foreach (var item in _data.Get("st", new JsonArray(0)))
            {
                var data = EntityDatabase.instance[item.Cast(-1)];
                if (data != null) storage.Add(data);
            }
            // Every entity exists before any Start runs. Views are made only while this component
            // is active and enabled.
            foreach (var e in created) e.Begin();
            if (!isActiveAndEnabled) return;
            foreach (var e in created) e.ViewObjectCreate();
        }
    }
}
