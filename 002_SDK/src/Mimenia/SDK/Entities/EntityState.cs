namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Behaviour state of an entity, saved with it; subclasses react in OnStateChanged.
    /// </summary>
    public enum EntityState
    {
        NONE,
        IDLE,
        MOVE,
        ATTACK,
        UPGRADE,
        Action
    }
}
