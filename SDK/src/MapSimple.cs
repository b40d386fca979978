using System.Collections.Generic;
using UnityEngine;

// The map's occupancy grid: a placed IMapObject takes the cells under its footprint (dynamic ones none).
public class MapSimple
{
    public const float CellSize = 0.5f;

    public static readonly MapSimple Instance = new MapSimple();

    private readonly Dictionary<long, IMapObject> cells = new Dictionary<long, IMapObject>();
    private readonly Dictionary<IMapObject, List<long>> placed = new Dictionary<IMapObject, List<long>>();

    public void ObjectPut(IMapObject _object, Vector3 _position)
    {
        ObjectRemove(_object);
        if (_object.IsDynamic)
            return;

        var list = Cells(_position, _object.Size);
        foreach (var key in list)
            cells[key] = _object;
        placed[_object] = list;
    }

    public void ObjectRemove(IMapObject _object)
    {
        List<long> list;
        if (!placed.TryGetValue(_object, out list))
            return;

        foreach (var key in list)
        {
            IMapObject owner;
            if (cells.TryGetValue(key, out owner) && owner == _object)
                cells.Remove(key);
        }
        placed.Remove(_object);
    }

    // True when no object but _ignore takes a cell of the footprint.
    public bool IsFree(Vector3 _position, Vector3 _size, IMapObject _ignore = null)
    {
        foreach (var key in Cells(_position, _size))
        {
            IMapObject owner;
            if (cells.TryGetValue(key, out owner) && owner != _ignore)
                return false;
        }
        return true;
    }

    // The cells a footprint covers; at least the one under its centre.
    private static List<long> Cells(Vector3 _position, Vector3 _size)
    {
        var x0 = Mathf.FloorToInt((_position.x - _size.x * 0.5f) / CellSize + 0.01f);
        var x1 = Mathf.Max(x0 + 1, Mathf.CeilToInt((_position.x + _size.x * 0.5f) / CellSize - 0.01f));
        var z0 = Mathf.FloorToInt((_position.z - _size.z * 0.5f) / CellSize + 0.01f);
        var z1 = Mathf.Max(z0 + 1, Mathf.CeilToInt((_position.z + _size.z * 0.5f) / CellSize - 0.01f));
        var list = new List<long>();
        for (var x = x0; x < x1; x++)
            for (var z = z0; z < z1; z++)
                list.Add(((long)x << 32) ^ (uint)z);
        return list;
    }

    // _position moved so the footprint's edges lie on cell borders.
    public static Vector3 Snap(Vector3 _position, Vector3 _size)
    {
        return new Vector3(SnapAxis(_position.x, _size.x), _position.y, SnapAxis(_position.z, _size.z));
    }

    private static float SnapAxis(float _value, float _size)
    {
        var half = Mathf.Max(_size, CellSize) * 0.5f;
        return Mathf.Round((_value - half) / CellSize) * CellSize + half;
    }
}
