using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// The map part of an entity's view: the footprint collider that taps hit, the cells it takes on
/// the map grid, and the tap that selects its entity (ComponentMapObjectData).
/// </summary>
public class MapObject : MonoBehaviour, IMapObject
{
    public enum Type
    {
        Normal,
        /// <summary>Gets a fence with a door around its footprint (HouseFenceBuilder).</summary>
        Fenced
    }

    private static readonly List<MapObject> objects = new List<MapObject>();

    public static IEnumerable<MapObject> objectList
    {
        get { return objects; }
    }

    private BoxCollider cldr;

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
        get
        {
            if (cldr == null)
            {
                cldr = GetComponent<BoxCollider>();
                if (cldr == null)
                    cldr = gameObject.AddComponent<BoxCollider>();
            }
            return cldr;
        }
    }

    public Vector3 Size
    {
        get
        {
            var data = Data;
            return data != null ? data.MapSize : Collider.size;
        }
    }

    public bool IsClickable
    {
        get
        {
            var data = Data;
            return data == null || data.IsClickable;
        }
    }

    public bool IsDynamic
    {
        get
        {
            var data = Data;
            return data != null && data.IsDynamic;
        }
    }

    public Type ObjectType
    {
        get
        {
            var data = Data;
            return data != null ? data.ObjectType : Type.Normal;
        }
    }

    /// <summary>The footprint in the world: Size standing on the collider's centre.</summary>
    public Bounds BoundingBox
    {
        get
        {
            var size = Size;
            var center = transform.TransformPoint(new Vector3(Collider.center.x, 0f, Collider.center.z));
            return new Bounds(center + Vector3.up * size.y * 0.5f, size);
        }
    }

    /// <summary>
    /// Sizes the collider to the map size (keeping its x/z offset) and puts the object on the map
    /// grid at its place.
    /// </summary>
    public void ResetCollider()
    {
        var size = Size;
        var center = Collider.center;
        Collider.size = size;
        Collider.center = new Vector3(center.x, size.y * 0.5f, center.z);
        Map.ApplyNavArea(BoundingBox, this);
    }

    /// <summary>A tap on the object: selects it on the map and its entity handles the tap.</summary>
    public void OnTap()
    {
        var data = Data;
        if (data == null || !data.IsClickable)
            return;

        if (Map.instance != null)
            Map.instance.Select(this);
        data.OnObjectSelect();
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
        if (Map.instance != null)
            Map.instance.DeselectCurrentMapObject(transform);
    }
}
