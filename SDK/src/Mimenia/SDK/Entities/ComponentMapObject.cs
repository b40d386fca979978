using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Map-object settings: footprint, dragging, clickability and the window a tap opens (WindowBase class name).
    public class ComponentMapObject : EntityComponent
    {
        public Vector3 Size = Vector3.one;
        public bool Draggable = true;
        public bool Clickable = true;
        public MapObject.Type ObjectType = MapObject.Type.Normal;
        public string Interface = string.Empty;

        public override EntityComponentData CreateData(EntityBase _entity)
        {
            return new ComponentMapObjectData(_entity, this);
        }
    }
}
