/*
 * Applies input restrictions tied to the owning stage. It first blocks the Restrictions flags for
 * the owner, then allows the Permissions flags. Those permissions can be scoped to the owner's
 * entity and UI target lists. The step completes at once.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;

public class TutorialActionCtrl : TutorialAction
{
    public const string Name = "Camera/SetRestrictions";
    public const string Description = "Устанавливает ограничения на управление, привязанные к данному туториалу. Они автоматически отменяются в конце туториала.";

    public GameCamera.Restrictions Permissions;
    /// <summary>
    /// Defaults to Everything, so an unchanged step blocks all controls except what Permissions
    /// re-allows.
    /// </summary>
    public GameCamera.Restrictions Restrictions = GameCamera.Restrictions.Everything;

    /// <summary>
    /// When false, null is passed for the entity targets to GameCamera.Allow instead of
    /// Owner.Targets.
    /// </summary>
    public bool AllowTargets = true;
    public bool AllowUITargets = true;

    protected override void Begin()
    {
        // Block runs before Allow so the permissions are laid over the blocked set rather than
        // replaced by it.
        GameCamera.Block(Owner, Restrictions);
        GameCamera.Allow(Owner, Permissions, AllowTargets ? Owner.Targets : null, AllowUITargets ? Owner.UITargets : null);

        Complete();
    }

}
