// Stand-in for the object pool helper that src/ calls (ObjectPoolExtensions, global namespace) and
// for the PathologicalGames namespace it imports but does not call. Written from the callers:
// Spawn reuses an inactive instance of the prefab or makes one, places it and activates it;
// Recycle switches a spawned object off and returns it to its pool, and destroys an object that
// was never spawned.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
    static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

    /// <summary>Without a position the instance takes the prefab's own position and rotation.</summary>
    public static GameObject Spawn(this GameObject prefab)
    {
        return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        return Spawn(prefab, position, prefab.transform.rotation);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!pools.TryGetValue(prefab, out List<GameObject> pool))
        {
            pools[prefab] = pool = new List<GameObject>();
        }
        pool.RemoveAll(o => o == null);
        GameObject obj;
        if (pool.Count > 0)
        {
            obj = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            obj = EngineHost.Clone(prefab, null, true);
            spawned[obj] = prefab;
        }
        obj.transform.SetParent(null);
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>Recycling an object that is already back in its pool does nothing.</summary>
    public static void Recycle(this GameObject obj)
    {
        if (spawned.TryGetValue(obj, out GameObject prefab))
        {
            List<GameObject> pool = pools[prefab];
            if (!pool.Contains(obj))
            {
                obj.SetActive(false);
                pool.Add(obj);
            }
        }
        else
        {
            Object.Destroy(obj);
        }
    }

    public static void Recycle(this Component obj)
    {
        obj.gameObject.Recycle();
    }

    internal static void Reset()
    {
        pools.Clear();
        spawned.Clear();
    }
}

namespace PathologicalGames
{
    /// <summary>The namespace is imported by src/ but nothing in it is called.</summary>
    public static class PoolManager
    {
    }
}
