using System;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Construction site: its EntityData is the entity being built (Entity), its view the site entry's (the entry whose
    // behaviour is an EntityBuilder). After the build time a tap replaces it with the entity, loaded from JSONData.
    public class EntityBuilder : EntityBase
    {
        public static event Action<EntityBuilder, bool> OnGlobalConfirm;
        public static event Action<EntityBase, bool> OnGlobalBuilt;

        public int BuildTime = 10; // seconds; the entity's filter value "build_time" overrides it

        private long endTime;

        public EntityData Entity => EntityData;

        protected override EntityData ViewData => PrototypeData.prefab != null ? PrototypeData : EntityData;

        private int Duration => FilterValues.GetValue(EntityData, "build_time", BuildTime);

        // places a site for _data; the build time starts now
        public static EntityBuilder CreateStatic(EntityData _data, Vector3 _position)
        {
            var site = EntityDatabase.instance.GetByBehaviour<EntityBuilder>().First() as EntityData;
            var builder = (EntityBuilder)Create(site != null ? site.behaviour : CreateInstance<EntityBuilder>(), site ?? _data, _data,
                _position, null, Player.Current.Entities);
            builder.endTime = Clocks.time + builder.Duration;
            builder.ViewObjectCreate();
            return builder;
        }

        // the player confirmed the placement: kept from now on, the build time starts again
        public void Confirm()
        {
            IsTemporary = false;
            endTime = Clocks.time + Duration;
            OnGlobalConfirm.Execute(this, true);
        }

        protected override void Init()
        {
            base.Init();
            GetData<ComponentMapObjectData>().OnSelectFirst += _isCurrent =>
            {
                if (!_isCurrent) return false;
                if (Clocks.time < endTime) SoaringText.instance.Init(Clocks.SecToTime(endTime - Clocks.time));
                else Complete();
                return true;
            };
        }

        public void BuildTimerComplete()
        {
            endTime = Clocks.time;
        }

        // replaces the site with the finished entity
        public EntityBase Complete()
        {
            var position = ViewObjectPosition;
            Destroy();
            var entity = Create(Entity, position, JSONData, Controller);
            OnGlobalBuilt.Execute(entity, true);
            entity.OnBuilt();
            return entity;
        }

        public override JsonObject Serialize()
        {
            var res = base.Serialize();
            res["end"] = endTime;
            if (JSONData != null) res["tj"] = JSONData;
            return res;
        }

        // JSONData is the finished entity's data ("tj"), not the site's own
        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            endTime = _data.Get("end", endTime);
            JSONData = _data.Get("tj", (JsonObject)null);
        }
    }
}
