using System;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Construction site of an entity. Its EntityData is the entity being built (Entity); its view
    /// is the site's own entry (the database entry whose behaviour is an EntityBuilder). When the
    /// build time has passed a tap puts the finished entity in its place, loaded from JSONData.
    /// </summary>
    [RequireComponent(typeof(ComponentMapObject))]
    public class EntityBuilder : EntityBase
    {
        /// <summary>Placement confirmed (entity, built).</summary>
        public static event Action<EntityBuilder, bool> OnGlobalConfirm;
        /// <summary>The finished entity replaced its site.</summary>
        public static event Action<EntityBase, bool> OnGlobalBuilt;

        /// <summary>Seconds to build; the entity's filter value "build_time" overrides it.</summary>
        public int BuildTime = 10;

        public long EndTime { get; private set; }

        public EntityData Entity { get { return EntityData; } }

        public bool IsBuilt { get { return Clocks.time >= EndTime; } }

        protected override EntityData ViewData { get { return PrototypeData != null && PrototypeData.prefab != null ? PrototypeData : EntityData; } }

        /// <summary>Places a site for _data at _position; the build time starts now.</summary>
        public static EntityBuilder CreateStatic(EntityData _data, Vector3 _position)
        {
            var site = EntityDatabase.instance.GetByBehaviour<EntityBuilder>().First() as EntityData;
            var prototype = site != null && site.behaviour != null ? site.behaviour : CreateInstance<EntityBuilder>();
            var builder = (EntityBuilder)Create(prototype, site, _data, _position, null, Player.Current.Entities);
            if (builder == null) return null;
            builder.EndTime = Clocks.time + builder.Duration;
            builder.ViewObjectCreate();
            return builder;
        }

        private int Duration { get { return FilterValues.GetValue(EntityData, "build_time", BuildTime); } }

        /// <summary>
        /// The player confirmed the placement: the site is kept from now on (no longer temporary),
        /// the build time starts again and OnGlobalConfirm is raised.
        /// </summary>
        public void Confirm()
        {
            IsTemporary = false;
            EndTime = Clocks.time + Duration;
            OnGlobalConfirm.Execute(this, true);
        }

        protected override void Init()
        {
            base.Init();
            var map = GetData<ComponentMapObjectData>();
            map.IsDraggable = false;
            map.OnSelectFirst += OnTap;
        }

        private bool OnTap(bool _isCurrent)
        {
            if (!_isCurrent) return false;
            if (!IsBuilt)
            {
                SoaringText.instance.Init(Clocks.SecToTime(EndTime - Clocks.time));
                return true;
            }
            Complete();
            return true;
        }

        /// <summary>Ends the build time now.</summary>
        public void BuildTimerComplete()
        {
            EndTime = Clocks.time;
        }

        /// <summary>Replaces the site with the finished entity.</summary>
        public EntityBase Complete()
        {
            var position = ViewObjectPosition;
            var json = JSONData;
            var controller = Controller;
            Destroy();
            var entity = Create(Entity, position, json, controller);
            if (entity == null) return null;
            OnGlobalBuilt.Execute(entity, true);
            entity.OnBuilt();
            return entity;
        }

        public override JsonObject Serialize()
        {
            var res = base.Serialize();
            res["end"] = EndTime;
            if (JSONData != null) res["tj"] = JSONData;
            return res;
        }

        /// <summary>JSONData holds the finished entity's data ("tj"), not the site's own.</summary>
        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            EndTime = _data.Get("end", EndTime);
            JSONData = _data.Get("tj", (JsonObject)null);
        }
    }
}
