/*
 * Returns one shared material per type, loading it from Resources on first use and again whenever
 * the cached entry is null, as after a failed load or a destroyed material.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared materials by type, loaded once from Resources/Materials/&lt;MaterialType&gt;.
/// </summary>
public static class Materials
{
    private static readonly Dictionary<MaterialType, Material> cache = new Dictionary<MaterialType, Material>();

    public static Material Get(MaterialType type)
    {
        Material material;
        if (!cache.TryGetValue(type, out material) || material == null)
        {
            material = Resources.Load<Material>("Materials/" + type);
            cache[type] = material;
        }
        return material;
    }
}
