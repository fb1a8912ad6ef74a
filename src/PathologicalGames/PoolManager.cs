/*
 * Holds one global SpawnPoolsDict as the shared pool registry, plus helpers that wrap GameObject
 * activation and the activeInHierarchy check.
 */
namespace PathologicalGames
{
    using UnityEngine;

    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public static class PoolManagerUtils
    {
        internal static void SetActive(GameObject obj, bool state)
        {
            obj.SetActive(state);
        }

        internal static bool activeInHierarchy(GameObject obj)
        {
            return obj.activeInHierarchy;
        }
    }
}
