/*
 * Points the player at the current tutorial targets, either with a single arrow or with an
 * animated hand that travels between them, and ArrowMode picks which. Begin reads the owner's
 * entity targets and UI targets, draws under Root, and then completes. Set fills in the mode, the
 * side offset and the rotation before the action runs.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionArrow : TutorialAction
{
  public const string Name = "Misc/Arrow";

  public Mode ArrowMode;
  public Vector3 Side = Vector3.zero;
  public float ArrowRotation = 0f;

  /// <summary>
  /// Clears any earlier arrow or hand before showing the new one.
  /// </summary>
  protected override void Begin()
  {
    FloatingGUI.Hide(Root);
    switch (ArrowMode)
    {
      case Mode.FirstEntity:
        // Only the first non-null target gets the arrow.
        foreach (EntityBase _entityBase in Owner.Targets)
        {
          if (_entityBase == null) continue;
          FloatingGUI.ArrowShow(Root, _entityBase.ViewObjectTransform, Side, ArrowRotation);
          break;
        }
        break;
      case Mode.FirstUI:
        foreach (GameObject _ui in Owner.UITargets)
        {
          if (_ui == null) continue;
          FloatingGUI.ArrowShow(Root, _ui.transform, Side, ArrowRotation);
          break;
        }
        break;
      // The hand starts at the first non-null UI target and then visits every non-null entity
      // target in order.
      case Mode.UI2Entity:
        foreach (GameObject _ui in Owner.UITargets)
        {
          if (_ui == null) continue;
          FloatingGUI.HandBegin(Root, _ui.transform, Easing.easeInOutBack);
          break;
        }
        foreach (EntityBase _entityBase in Owner.Targets)
        {
          if (_entityBase == null) continue;
          FloatingGUI.HandAppend(Root, _entityBase.ViewObjectTransform, Easing.easeInOutCirc);
        }
        break;
      // The reverse of UI2Entity, except that the UI steps use the default easing of HandAppend.
      case Mode.Entity2UI:
        foreach (EntityBase _entityBase in Owner.Targets)
        {
          if (_entityBase == null) continue;
          FloatingGUI.HandBegin(Root, _entityBase.ViewObjectTransform, Easing.easeInOutBack);
          break;
        }
        foreach (GameObject _ui in Owner.UITargets)
        {
          if (_ui == null) continue;
          FloatingGUI.HandAppend(Root, _ui.transform);
        }
        break;
      case Mode.Entities:
        foreach (EntityBase _entityBase in Owner.Targets)
        {
          if (_entityBase == null) continue;
          FloatingGUI.HandAppend(Root, _entityBase.ViewObjectTransform, Easing.easeInOutCirc);
        }
        break;
      case Mode.UIs:
        foreach (GameObject _ui in Owner.UITargets)
        {
          if (_ui == null) continue;
          FloatingGUI.HandAppend(Root, _ui.transform, Easing.easeInOutBack);
        }
        break;
      case Mode.SwapClear:
        foreach (GameObject _ui in Owner.UITargets)
        {
          if (_ui == null) continue;
          FloatingGUI.HandBegin(Root, _ui.transform, Easing.easeInOutBack);
          break;
        }
        // The hand circles the entity: five steps of PI around an ellipse scaled by Side, with
        // height from cos(i/5).
        EntityBase _targetEntity = Owner.Targets.First();
        if (_targetEntity != null)
        {
          Transform _vt = _targetEntity.ViewObjectTransform;
          // i runs 0, PI, 2PI, 3PI, 4PI, giving five points.
          for (float _i = 0; _i < 5f * Mathf.PI; _i += Mathf.PI)
          {
            // Each point is scaled by Side. At i = 0 the raw point is about (0.707, 1, -0.707),
            // and at i = PI it is about (-0.707, 0.809, 0.707). The hand therefore swings between
            // opposite sides and dips a little lower each time.
            FloatingGUI.HandAppend(Root, _vt, Easing.easeInOutCirc, 
              Vector3.Scale(new Vector3(Mathf.Cos(-Mathf.PI * 0.25f + _i), Mathf.Cos(_i / 5f), Mathf.Sin(-Mathf.PI * 0.25f + _i)),
                Side));
          }
        }
        break;
    }
    // Completes at once; the arrow stays until something hides it for Root.
    Complete();
  }

  /// <summary>
  /// Returns this, so an action can be set up in one expression. The default mode is FirstEntity,
  /// the enum's zero value.
  /// </summary>
  public TutorialActionArrow Set(Mode _arrowMode = default(Mode), Vector3 _side = default(Vector3), float _rotation = 0f)
  {
    ArrowMode = _arrowMode;
    Side = _side;
    ArrowRotation = _rotation;

    return this;
  }

  public enum Mode: byte
  {
    FirstEntity,
    FirstUI,
    UI2Entity,
    Entity2UI,
    /// <summary>
    /// Begin has no case for Hide, so this mode only clears the pointer and completes.
    /// </summary>
    Hide,
    UIs,
    Entities,
    SwapClear
  }
}
