using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Component definition of an entity (shared settings asset); makes the per-entity data.
    /// </summary>
    public abstract class EntityComponent : ScriptableObject
    {
        public abstract EntityComponentData CreateData(EntityBase _entity);
    }
}
