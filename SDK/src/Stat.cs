using System;

/// <summary>
/// A named unit statistic of one unit level (e.g. {"name": "speed", "value": 1.5}).
/// </summary>
[Serializable]
public class Stat
{
    public string name = string.Empty;
    public float value;
}
