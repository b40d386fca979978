namespace Mimenia.SDK.Entities
{
    // A component of an entity's view, bound to its entity when the view is created.
    public interface IEntityView
    {
        void Init(EntityBase _base, EntityData _data);
    }
}
