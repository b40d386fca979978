using System;
using UnityEngine;

/// <summary>
/// Marks an int field (or int list) as an id in the given Database type (an inspector picker).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class IdAttribute : PropertyAttribute
{
    public Type DatabaseType { get; private set; }

    public IdAttribute(Type _databaseType)
    {
        DatabaseType = _databaseType;
    }
}
