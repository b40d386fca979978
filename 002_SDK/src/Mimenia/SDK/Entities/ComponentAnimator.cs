namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Gives an entity ComponentAnimatorData: control of the Animator on its view.
    /// </summary>
    public class ComponentAnimator : EntityComponent
    {
        /// <summary>Cross-fade time of SwitchToState, seconds.</summary>
        public float FadeTime = 0.1f;

        public override EntityComponentData CreateData(EntityBase _entity)
        {
            return new ComponentAnimatorData(_entity, this);
        }
    }
}
