/*
 * Base for per-entity component state. EntityBase builds one per component definition and forwards
 * to every instance, in build order, saving, loading, its per-frame Tick and view creation and
 * removal. Every hook does nothing by default.
 */
namespace Mimenia.SDK.Entities
{
    // Runtime data of one entity component (EntityBase.GetData)
    public abstract class EntityComponentData
    {
        public EntityBase Entity { get; private set; }

        protected EntityComponentData(EntityBase _entity)
        {
            Entity = _entity;
        }

        public virtual void Serialize(JsonObject _data)
        {
        }

        public virtual void Deserialize(JsonObject _data)
        {
        }

        // once a frame
        public virtual void Update()
        {
        }

        public virtual void OnViewCreate(EntityView _view)
        {
        }

        public virtual void OnViewDestroy()
        {
        }
    }
}
