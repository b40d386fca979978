using System;
using UnityEngine;

/// <summary>
/// A ground box where clickers appear or a bought animal wanders, tied to a territory Area
/// (Area -1: none). Read like Bounds: center, size, Contains.
/// </summary>
[Serializable]
public class ClickerArea
{
    public int Area = -1;
    public Vector3 center;
    public Vector3 size;

    public ClickerArea()
    {
    }

    public ClickerArea(Bounds _bounds, int _area)
    {
        center = _bounds.center;
        size = _bounds.size;
        Area = _area;
    }

    public Bounds Bounds
    {
        get { return new Bounds(center, size); }
    }

    /// <summary>True when _point lies inside the box on the ground (x/z).</summary>
    public bool Contains(Vector3 _point)
    {
        return Mathf.Abs(_point.x - center.x) <= size.x * 0.5f && Mathf.Abs(_point.z - center.z) <= size.z * 0.5f;
    }

    /// <summary>A random point in the box; on the ground (the bottom of the box) or at any height.</summary>
    public Vector3 GetRandomPoint(bool _onGround)
    {
        var half = size * 0.5f;
        return new Vector3(
            center.x + UnityEngine.Random.Range(-half.x, half.x),
            _onGround ? center.y - half.y : center.y + UnityEngine.Random.Range(-half.y, half.y),
            center.z + UnityEngine.Random.Range(-half.z, half.z));
    }
}
