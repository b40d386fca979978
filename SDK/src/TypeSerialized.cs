/*
 * Stores a type by name and resolves it on first read of Type. The result is cached against that
 * name, even when no type was found, and is looked up again only after the name changes. Equality
 * and hashing both use the resolved type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A System.Type kept as its full name ({"type": "Mimenia.SDK.Quests.Tasks"}); compares by type.
/// </summary>
[Serializable]
public class TypeSerialized
{
    [SerializeField]
    private string type = string.Empty;

    [NonSerialized]
    private Type resolved;
    [NonSerialized]
    private string resolvedName;

    public TypeSerialized()
    {
    }

    public TypeSerialized(Type _type)
    {
        type = _type != null ? _type.FullName : string.Empty;
    }

    /// <summary>
    /// The type, found by full (or short) name in the loaded assemblies; null when unknown.
    /// </summary>
    public Type Type
    {
        get
        {
            if (resolvedName != type)
            {
                resolved = Find(type);
                resolvedName = type;
            }
            return resolved;
        }
    }

    static Type Find(string _name)
    {
        // An empty or null name resolves to null without searching.
        if (string.IsNullOrEmpty(_name))
            return null;
        // Lookup order: Type.GetType, then each loaded assembly by full name, then a short-name
        // search.
        var result = Type.GetType(_name);
        if (result != null)
            return result;
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            result = assembly.GetType(_name);
            if (result != null)
                return result;
        }
        // A short name: the game's own types first, then other assemblies' top-level types.
        var assemblies = new List<Assembly> { typeof(TypeSerialized).Assembly };
        assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
        foreach (var assembly in assemblies)
        {
            Type[] types;
            // When some types of an assembly fail to load, the loaded ones are still searched; the
            // failed entries come back null and are skipped.
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            foreach (var t in types)
            {
                // Nested types never match a short name, and the first match in assembly order
                // wins.
                if (t != null && !t.IsNested && t.Name == _name)
                    return t;
            }
        }
        return null;
    }

    public static implicit operator Type(TypeSerialized _value)
    {
        return ReferenceEquals(_value, null) ? null : _value.Type;
    }

    public static explicit operator TypeSerialized(Type _type)
    {
        return new TypeSerialized(_type);
    }

    public static bool operator ==(TypeSerialized _a, TypeSerialized _b)
    {
        // Compares resolved types. Two names of one type are equal, and so are two values that
        // resolve to no type.
        return (Type)_a == (Type)_b;
    }

    public static bool operator !=(TypeSerialized _a, TypeSerialized _b)
    {
        return !(_a == _b);
    }

    public override bool Equals(object obj)
    {
        var other = obj as TypeSerialized;
        return !ReferenceEquals(other, null) && this == other;
    }

    public override int GetHashCode()
    {
        var t = Type;
        // Returning 0 for an unresolved type keeps the hash consistent with ==.
        return t != null ? t.GetHashCode() : 0;
    }

    public override string ToString()
    {
        return type;
    }
}
