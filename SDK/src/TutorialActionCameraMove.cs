/*
 * Tutorial step that aims the camera at the owner's targets, then applies Zoom and completes.
 * Entity targets take priority. With Follow set, the camera follows the first one. Otherwise it
 * shows the average position of the first target, or of all of them with ShowAll, each shifted by
 * the camera's centre offset for its map object. Failing that, the camera shows or follows a first
 * UI target that is not a RectTransform.
 */
using Candlelight.UI;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionCameraMove : TutorialAction
{
  public const string Name = "Camera/Move";
  public const string Description = "Двигает камеру к цели.";
  public bool ShowAll = false;
  public bool Follow = false;
  public GameCamera.ZoomLevel Zoom = GameCamera.ZoomLevel.Normal;

  protected override void Begin()
  {
    if (Owner.Targets.Count > 0)
    {
      // Здесь нужно избежать генерации мусора через ограничение вызовов IEnumerable.Select()
      if (!Follow)
      {
        Vector3 _pos = Vector3.zero;
        // Example: with ShowAll, targets at x=0 and x=4 and no offsets give a shown position of
        // x=2.
        int _count = ShowAll ? Owner.Targets.Count : 1;
        for (int _i = 0; _i < _count; _i++)
        {
          EntityBase _entity = Owner.Targets[_i];
          ComponentMapObjectData _data = _entity.GetData<ComponentMapObjectData>();
          MapObject _mo = _data != null ? _data.mapObject : null;
          _pos += _entity.ViewObjectWorldPosition + (_mo != null ? GameCamera.instance.GetCenterOffset(_mo) : Vector3.zero);
        }
        _pos /= _count;
        GameCamera.instance.Show(_pos);
      }
      else
      {
        GameCamera.instance.Follow(Owner.Targets[0].ViewObjectTransform);
      }
      GameCamera.instance.Zoom(Zoom, false);
      Complete();
      return;
    }
    // UI targets on a RectTransform are skipped. With no usable target the step simply completes.
    if (Owner.UITargets.Count > 0 && !(Owner.UITargets[0].transform is RectTransform))
    {
      if (!Follow)
      {
        GameCamera.instance.Show(Owner.UITargets[0].transform.position);
      }
      else
      {
        GameCamera.instance.Follow(Owner.UITargets[0].transform);
      }
      GameCamera.instance.Zoom(Zoom, false);
      Complete();
      return;
    }
    Complete();
  }
}
