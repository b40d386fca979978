using Mimenia.SDK.Entities;
using Mimenia.SDK.Fences;
using UnityEngine;

// The town map: the selected and the dragged map object, moving buildings, free places for new ones.
public class Map : MonoBehaviour
{
    public delegate void DragEndHandler(ref bool _showConfirm);

    private const int SearchRadius = 40;

    public static Map instance;

    // Raised when a dragged object is let go, before it is placed.
    public static event DragEndHandler BeforeDragEnd;

    public MapObject CurrenltyDragged { get; private set; }
    public MapObject Selected { get; private set; }

    private Vector3 dragStart;

    private void Awake()
    {
        instance = this;
    }

    // Puts the object's footprint on the grid at _bounds.
    public static void ApplyNavArea(Bounds _bounds, MapObject _object)
    {
        MapSimple.Instance.ObjectPut(_object, _bounds.center);
    }

    public void Select(MapObject _object)
    {
        Selected = _object;
    }

    // Drops the selection when it is _transform's object (any for null).
    public void DeselectCurrentMapObject(Transform _transform)
    {
        if (Selected != null && (_transform == null || Selected.transform == _transform))
            Selected = null;
    }

    // Picks up a draggable object of the current player's town.
    public bool BeginDrag(MapObject _object)
    {
        var data = _object.Data;
        if (CurrenltyDragged != null || data == null || !data.IsDraggable || !data.Entity.Player.IsCurrent())
            return false;

        CurrenltyDragged = _object;
        dragStart = data.Entity.ViewObjectPosition;
        MapSimple.Instance.ObjectRemove(_object);
        return true;
    }

    public void DragTo(Vector3 _point)
    {
        CurrenltyDragged.View.Entity.ViewObjectPosition = MapSimple.Snap(_point, CurrenltyDragged.Size).SetY(dragStart.y);
    }

    // Lets go: the object stays when its place is free and unlocked, else goes back. Returns whether it moved.
    public bool EndDrag()
    {
        var showConfirm = false;
        if (BeforeDragEnd != null)
            BeforeDragEnd(ref showConfirm);

        var dragged = CurrenltyDragged;
        var entity = dragged.View.Entity;
        if (!IsPlaceFree(entity.ViewObjectPosition, dragged.Size, dragged))
            entity.ViewObjectPosition = dragStart;

        CurrenltyDragged = null;
        ApplyNavArea(dragged.BoundingBox, dragged);
        HouseFenceBuilder.Instance.ReBuild();
        return entity.ViewObjectPosition != dragStart;
    }

    public bool IsPlaceFree(Vector3 _position, Vector3 _size, IMapObject _ignore = null)
    {
        return MapSimple.Instance.IsFree(_position, _size, _ignore) && AreaManager.instance.IsUnlocked(_position);
    }

    // The free place for _data's footprint nearest to _near (rings of cells); _near on the grid if none.
    public Vector3 FindFreePlace(EntityData _data, Vector3 _near)
    {
        var size = Vector3.one;
        foreach (var component in _data.Components)
        {
            if (component is ComponentMapObject)
                size = ((ComponentMapObject)component).Size;
        }

        var start = MapSimple.Snap(_near, size).SetY(0f);
        for (var r = 0; r <= SearchRadius; r++)
        {
            for (var x = -r; x <= r; x++)
            {
                for (var z = -r; z <= r; z++)
                {
                    var point = start + new Vector3(x, 0f, z) * MapSimple.CellSize;
                    if ((Mathf.Abs(x) == r || Mathf.Abs(z) == r) && IsPlaceFree(point, size))
                        return point;
                }
            }
        }
        return start;
    }
}
