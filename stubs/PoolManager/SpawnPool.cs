// Stands in for PoolManager's SpawnPoolsDict and SpawnPool: reuses despawned instances of a prefab, else instantiates one.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // The scene's pool object of that name; made on first use (the scene would hold it).
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool) || pool == null)
                    pools[poolName] = pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
                return pool;
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        public Transform group { get { return transform; } }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            despawned.RemoveAll(t => t == null);
            Transform inst = despawned.Find(t => prefabOf[t] == prefab);
            if (inst != null) despawned.Remove(inst);
            else prefabOf[inst = ((GameObject)Instantiate(prefab.gameObject, pos, rot)).transform] = prefab;
            inst.parent = group;
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            // Here OnSpawned, and OnDespawned in Despawn, are sent with no argument, while
            // PoolManager passes the pool itself, so a receiver taking a SpawnPool parameter is
            // never called.
            inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform inst)
        {
            inst.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            inst.gameObject.SetActive(false);
            inst.parent = group;
            despawned.Add(inst);
        }
    }
}
