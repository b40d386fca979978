// Stand-in for Path-o-logical PoolManager (used without `using PathologicalGames`, so it lives in
// the global namespace): the registry of spawn pools by name.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void OnGameStart()
    {
        Pools.Clear();
    }
}

public class SpawnPoolsDict : Dictionary<string, SpawnPool>
{
    /// <summary>Creates a pool on a new GameObject named poolName + "Pool" and registers it.</summary>
    public SpawnPool Create(string poolName)
    {
        var owner = new GameObject(poolName + "Pool");
        SpawnPool pool = owner.AddComponent<SpawnPool>();
        pool.poolName = poolName;
        this[poolName] = pool;
        return pool;
    }
}
