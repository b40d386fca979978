using UnityEngine;

// An object on the map grid (MapSimple): footprint Size around its position; dynamic ones take no cells.
public interface IMapObject
{
    Vector3 Size { get; }
    bool IsClickable { get; }
    bool IsDynamic { get; }
    GameObject gameObject { get; }
    Transform transform { get; }
}
