using Mimenia.SDK.Entities;
using Mimenia.SDK.Fences;
using UnityEngine;

/// <summary>
/// The town map: the selected and the dragged map object, moving buildings on the grid and
/// finding free places for new ones.
/// </summary>
public class Map : MonoBehaviour
{
    public delegate void DragEndHandler(ref bool _showConfirm);

    public static Map instance;

    /// <summary>Raised when a dragged object is let go, before it is placed.</summary>
    public static event DragEndHandler BeforeDragEnd;

    /// <summary>How far (in cells) FindFreePlace searches around its start point.</summary>
    public int SearchRadius = 40;

    public MapObject CurrenltyDragged { get; private set; }
    public MapObject Selected { get; private set; }

    private Vector3 dragStart;

    protected virtual void Awake()
    {
        instance = this;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>Puts the object's footprint on the grid at _bounds (dynamic objects take none).</summary>
    public static void ApplyNavArea(Bounds _bounds, MapObject _object)
    {
        MapSimple.Instance.ObjectPut(_object, _bounds.center);
    }

    public void Select(MapObject _object)
    {
        Selected = _object;
    }

    /// <summary>Drops the selection when it is _transform's object (any selection for null).</summary>
    public void DeselectCurrentMapObject(Transform _transform)
    {
        if (Selected != null && (_transform == null || Selected.transform == _transform))
            Selected = null;
    }

    /// <summary>Picks up a draggable object of the current player's town.</summary>
    public bool BeginDrag(MapObject _object)
    {
        if (CurrenltyDragged != null || _object == null)
            return false;

        var data = _object.Data;
        var view = _object.View;
        if (data == null || !data.IsDraggable || view.Entity.Player == null || !view.Entity.Player.IsCurrent())
            return false;

        CurrenltyDragged = _object;
        dragStart = view.Entity.ViewObjectPosition;
        MapSimple.Instance.ObjectRemove(_object);
        return true;
    }

    /// <summary>Moves the dragged object to _point, on the grid.</summary>
    public void DragTo(Vector3 _point)
    {
        if (CurrenltyDragged == null)
            return;

        var entity = CurrenltyDragged.View.Entity;
        entity.ViewObjectPosition = MapSimple.Snap(_point, CurrenltyDragged.Size).SetY(dragStart.y);
    }

    /// <summary>
    /// Lets the dragged object go: it stays where it is when its cells are free and inside an
    /// unlocked area, otherwise it goes back. Returns whether it moved.
    /// </summary>
    public bool EndDrag()
    {
        var dragged = CurrenltyDragged;
        if (dragged == null)
            return false;

        var showConfirm = false;
        if (BeforeDragEnd != null)
            BeforeDragEnd(ref showConfirm);

        var entity = dragged.View.Entity;
        var placed = IsPlaceFree(entity.ViewObjectPosition, dragged.Size, dragged);
        if (!placed)
            entity.ViewObjectPosition = dragStart;

        CurrenltyDragged = null;
        ApplyNavArea(dragged.BoundingBox, dragged);
        if (HouseFenceBuilder.Instance != null)
            HouseFenceBuilder.Instance.ReBuild();
        return placed && entity.ViewObjectPosition != dragStart;
    }

    public bool IsPlaceFree(Vector3 _position, Vector3 _size, IMapObject _ignore = null)
    {
        if (!MapSimple.Instance.IsFree(_position, _size, _ignore))
            return false;
        return AreaManager.instance == null || AreaManager.instance.IsUnlocked(_position);
    }

    /// <summary>
    /// The free place nearest to _near (in rings of cells) for a building of _data's map size;
    /// _near itself (on the grid) when none is found.
    /// </summary>
    public Vector3 FindFreePlace(EntityData _data, Vector3 _near)
    {
        var size = Vector3.one;
        if (_data != null)
        {
            foreach (var component in _data.Components)
            {
                var settings = component as ComponentMapObject;
                if (settings != null)
                    size = settings.Size;
            }
        }

        var start = MapSimple.Snap(_near, size).SetY(0f);
        for (var r = 0; r <= SearchRadius; r++)
        {
            for (var x = -r; x <= r; x++)
            {
                for (var z = -r; z <= r; z++)
                {
                    if (Mathf.Abs(x) != r && Mathf.Abs(z) != r)
                        continue;

                    var point = start + new Vector3(x, 0f, z) * MapSimple.CellSize;
                    if (IsPlaceFree(point, size))
                        return point;
                }
            }
        }
        return start;
    }
}
