using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Map-object settings of an entity: footprint, dragging, tap behaviour and the window that a
    /// tap opens (Interface: the WindowBase class name, empty for none).
    /// </summary>
    public class ComponentMapObject : EntityComponent
    {
        public Vector3 Size = Vector3.one;
        public bool Draggable = true;
        public bool Dynamic;
        public bool Clickable = true;
        public bool FocusOnTap;
        public MapObject.Type ObjectType = MapObject.Type.Normal;
        public string Interface = string.Empty;

        public override EntityComponentData CreateData(EntityBase _entity)
        {
            return new ComponentMapObjectData(_entity, this);
        }
    }
}
