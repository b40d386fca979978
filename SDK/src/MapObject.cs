using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

// The map part of an entity's view: footprint collider, grid cells, tap selecting the entity.
public class MapObject : MonoBehaviour, IMapObject
{
    public enum Type
    {
        Normal,
        // Gets a fence with a door (HouseFenceBuilder).
        Fenced
    }

    private static readonly List<MapObject> objects = new List<MapObject>();

    public static IEnumerable<MapObject> objectList
    {
        get { return objects; }
    }

    public EntityView View
    {
        get { return GetComponentInParent<EntityView>(); }
    }

    public ComponentMapObjectData Data
    {
        get
        {
            var view = View;
            return view != null && view.Entity != null ? view.Entity.GetData<ComponentMapObjectData>() : null;
        }
    }

    public BoxCollider Collider
    {
        get { return GetComponent<BoxCollider>() ?? gameObject.AddComponent<BoxCollider>(); }
    }

    public Vector3 Size
    {
        get { return Data != null ? Data.MapSize : Collider.size; }
    }

    public bool IsClickable
    {
        get { return Data == null || Data.IsClickable; }
    }

    public bool IsDynamic
    {
        get { return Data != null && Data.IsDynamic; }
    }

    public Type ObjectType
    {
        get { return Data != null ? Data.ObjectType : Type.Normal; }
    }

    // The footprint in the world: Size standing on the collider's x/z centre.
    public Bounds BoundingBox
    {
        get
        {
            var size = Size;
            var center = transform.TransformPoint(Collider.center.SetY(0f));
            return new Bounds(center + Vector3.up * size.y * 0.5f, size);
        }
    }

    // Sizes the collider to the map size and puts the object on the grid.
    public void ResetCollider()
    {
        var size = Size;
        Collider.size = size;
        Collider.center = Collider.center.SetY(size.y * 0.5f);
        Map.ApplyNavArea(BoundingBox, this);
    }

    public void OnTap()
    {
        if (!IsClickable)
            return;
        Map.instance.Select(this);
        Data.OnObjectSelect();
    }

    private void OnEnable()
    {
        objects.Add(this);
        if (Data != null)
            Map.ApplyNavArea(BoundingBox, this);
    }

    private void OnDisable()
    {
        objects.Remove(this);
        MapSimple.Instance.ObjectRemove(this);
        Map.instance.DeselectCurrentMapObject(transform);
    }
}
