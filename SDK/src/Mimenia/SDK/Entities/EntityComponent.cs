using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Component definition (shared settings) of entities; makes the per-entity data
    public abstract class EntityComponent : ScriptableObject
    {
        public abstract EntityComponentData CreateData(EntityBase _entity);
    }
}
