using System;
using UnityEngine;

/// <summary>
/// Limits the types a TypeSerialized field may pick to BaseType and its subclasses
/// (IncludeAbstract: whether abstract classes are listed).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TypeSerialisedFilterAttribute : PropertyAttribute
{
    public Type BaseType { get; private set; }
    public bool IncludeAbstract { get; private set; }

    public TypeSerialisedFilterAttribute(Type _baseType, bool _includeAbstract)
    {
        BaseType = _baseType;
        IncludeAbstract = _includeAbstract;
    }
}
