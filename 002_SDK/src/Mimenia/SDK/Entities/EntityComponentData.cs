namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Runtime data of one entity component, reached with EntityBase.GetData&lt;T&gt;().
    /// </summary>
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

        /// <summary>
        /// Called once a frame by the entity container.
        /// </summary>
        public virtual void Update()
        {
        }

        public virtual void OnViewCreate(EntityView _view)
        {
        }

        public virtual void OnViewDestroy()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }
}
