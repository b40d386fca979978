using System;

/// <summary>
/// Two floats, e.g. a random range from Left to Right.
/// </summary>
[Serializable]
public struct FloatPair
{
    public float Left;
    public float Right;

    public FloatPair(float _left, float _right)
    {
        Left = _left;
        Right = _right;
    }
}
