// Stand-in for Path-o-logical PrefabPool: the spawned and despawned (inactive, kept for reuse)
// instances of one prefab.
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool
{
    public Transform prefab;
    public int preloadAmount = 1;

    internal readonly List<Transform> spawned = new List<Transform>();
    internal readonly List<Transform> despawned = new List<Transform>();
    private int instanceCount;

    public PrefabPool(Transform prefab)
    {
        this.prefab = prefab;
    }

    internal Transform NewInstance(SpawnPool pool)
    {
        Transform instance = Object.Instantiate(prefab);
        instance.name = prefab.name + (++instanceCount).ToString("000");
        instance.gameObject.SetActive(false);
        if (!pool.dontReparent)
        {
            instance.SetParent(pool.transform);
        }
        despawned.Add(instance);
        return instance;
    }

    /// <summary>
    /// The real PrefabPool can cap instances (limitInstances) and cull despawned ones; here Take
    /// always makes a new instance when none is despawned.
    /// </summary>
    internal Transform Take(SpawnPool pool)
    {
        despawned.RemoveAll(t => t == null);
        Transform instance = despawned.Count > 0 ? despawned[0] : NewInstance(pool);
        despawned.Remove(instance);
        spawned.Add(instance);
        return instance;
    }
}
