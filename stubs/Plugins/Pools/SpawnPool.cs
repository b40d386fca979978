// Stand-in for Path-o-logical SpawnPool: spawns instances of its prefabs (Object.Instantiate) and
// keeps despawned ones inactive under the pool for reuse.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPool : MonoBehaviour
{
    public string poolName = string.Empty;
    public bool dontReparent = false;

    public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
    public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

    private void Awake()
    {
        // A pool placed in the scene registers under its name, or its GameObject's name without "Pool".
        if (string.IsNullOrEmpty(poolName))
        {
            string name = gameObject.name;
            poolName = name.EndsWith("Pool") ? name.Substring(0, name.Length - 4) : name;
        }
        PoolManager.Pools[poolName] = this;
    }

    private void OnDestroy()
    {
        SpawnPool registered;
        if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
        {
            PoolManager.Pools.Remove(poolName);
        }
    }

    public void CreatePrefabPool(PrefabPool prefabPool)
    {
        string name = prefabPool.prefab.name;
        prefabPools[name] = prefabPool;
        prefabs[name] = prefabPool.prefab;
        while (prefabPool.despawned.Count + prefabPool.spawned.Count < prefabPool.preloadAmount)
        {
            prefabPool.NewInstance(this);
        }
    }

    /// <summary>
    /// Unlike the real SpawnPool, no OnSpawned message is sent to the spawned instance.
    /// </summary>
    public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
    {
        PrefabPool prefabPool;
        if (!prefabPools.TryGetValue(prefab.name, out prefabPool))
        {
            prefabPool = new PrefabPool(prefab) { preloadAmount = 0 };
            CreatePrefabPool(prefabPool);
        }
        Transform instance = prefabPool.Take(this);
        if (!dontReparent)
        {
            instance.SetParent(transform);
        }
        instance.position = pos;
        instance.rotation = rot;
        instance.gameObject.SetActive(true);
        return instance;
    }

    public Transform Spawn(Transform prefab)
    {
        return Spawn(prefab, Vector3.zero, Quaternion.identity);
    }

    public Transform Spawn(string prefabName)
    {
        return Spawn(prefabs[prefabName]);
    }

    public bool IsSpawned(Transform instance)
    {
        return FindOwner(instance) != null;
    }

    public void Despawn(Transform instance)
    {
        Despawn(instance, dontReparent ? instance.parent : transform);
    }

    /// <summary>
    /// No OnDespawned message is sent to the instance, unlike the real SpawnPool.
    /// </summary>
    public void Despawn(Transform instance, Transform parent)
    {
        PrefabPool owner = FindOwner(instance);
        if (owner == null)
        {
            Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
            return;
        }
        owner.spawned.Remove(instance);
        owner.despawned.Add(instance);
        instance.gameObject.SetActive(false);
        instance.SetParent(parent);
    }

    public void Despawn(Transform instance, float seconds)
    {
        StartCoroutine(DespawnLater(instance, seconds));
    }

    private IEnumerator DespawnLater(Transform instance, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Already despawned (or destroyed) in the meantime: nothing to do.
        if (instance != null && IsSpawned(instance))
        {
            Despawn(instance);
        }
    }

    private PrefabPool FindOwner(Transform instance)
    {
        foreach (PrefabPool prefabPool in prefabPools.Values)
        {
            if (prefabPool.spawned.Contains(instance))
            {
                return prefabPool;
            }
        }
        return null;
    }
}
