using UnityEngine;

/// <summary>
/// An object that takes cells of the map grid (MapSimple): its footprint Size (x/z) around its
/// position. Dynamic objects move and take no cells.
/// </summary>
public interface IMapObject
{
    Vector3 Size { get; }
    bool IsClickable { get; }
    bool IsDynamic { get; }
    GameObject gameObject { get; }
    Transform transform { get; }
}
