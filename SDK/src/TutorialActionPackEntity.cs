/*
 * Turns each entity target back into a construction site. The entity is replaced by a static
 * builder at the same position that carries the entity's serialized state.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;
using Mimenia.SDK.Entities;

public class TutorialActionPackEntity : TutorialAction
{
    public const string Name = "Entities/Pack";


    protected override void Begin()
    {
        foreach (var e in Owner.Targets)
            PackEntity(e);

        Complete();
    }

    void PackEntity(EntityBase _entity)
    {
        // Position and serialized state are read before Destroy, while the entity still exists.
        Vector3 pos = _entity.ViewObjectWorldPosition;
        JsonObject jsonData = _entity.Serialize();

        _entity.Destroy(false, true);

        EntityBuilder builder = EntityBuilder.CreateStatic(_entity.EntityData, pos);
        // The build timer is finished at once, so the builder is not left waiting on its timer.
        builder.BuildTimerComplete();
        // The serialized state of the old entity is attached to the new builder.
        builder.JSONData = jsonData;
    }
}
