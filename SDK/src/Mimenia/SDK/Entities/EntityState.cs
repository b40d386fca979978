namespace Mimenia.SDK.Entities
{
    // Behaviour state of an entity, saved with it; subclasses react in OnStateChanged.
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
