namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A component of an entity's view, bound to its entity when the view is created.
    /// </summary>
    public interface IEntityView
    {
        void Init(EntityBase _base, EntityData _data);
    }
}
