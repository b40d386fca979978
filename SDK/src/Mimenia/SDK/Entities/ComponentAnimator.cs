namespace Mimenia.SDK.Entities
{
    // Gives an entity ComponentAnimatorData (the Animator of its view).
    public class ComponentAnimator : EntityComponent
    {
        public override EntityComponentData CreateData(EntityBase _entity)
        {
            return new ComponentAnimatorData(_entity);
        }
    }
}
