/*
 * Tutorial step that gives every target of the owner NewState as its current entity state, then
 * completes immediately.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionChangeState: TutorialAction
{
  public const string Name = "Entities/ChangeState";

  public EntityState NewState;

  protected override void Begin()
  {
    foreach (EntityBase _entity in Owner.Targets)
    {
      _entity.CurrentEntityState = NewState;
    }
    Complete();
  }
}
