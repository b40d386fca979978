using UnityEngine;

// A ground box where clickers appear or a bought animal wanders; read like Bounds.
public class ClickerArea
{
    public Vector3 center;
    public Vector3 size;

    public ClickerArea(Bounds _bounds)
    {
        center = _bounds.center;
        size = _bounds.size;
    }

    public Bounds Bounds
    {
        get { return new Bounds(center, size); }
    }

    // Inside on the ground (x/z).
    public bool Contains(Vector3 _point)
    {
        return Mathf.Abs(_point.x - center.x) <= size.x * 0.5f && Mathf.Abs(_point.z - center.z) <= size.z * 0.5f;
    }

    // A random point in the box, on its bottom or at any height.
    public Vector3 GetRandomPoint(bool _onGround)
    {
        var half = size * 0.5f;
        return new Vector3(center.x + Random.Range(-half.x, half.x),
            _onGround ? center.y - half.y : center.y + Random.Range(-half.y, half.y),
            center.z + Random.Range(-half.z, half.z));
    }
}
