/*
 * Holds one shared SpawnPoolsDict and routes prefab instantiation and instance destruction through
 * optional static delegates. When no delegate is assigned, it falls back to Unity's own
 * Instantiate and Destroy.
 */
using UnityEngine;

namespace PathologicalGames {
    public static class PoolManager {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public static class InstanceHandler {
        public delegate GameObject InstantiateDelegate(GameObject prefab, Vector3 pos, Quaternion rot);
        public delegate void DestroyDelegate(GameObject instance);

        /// <summary>
        /// These are multicast delegates: if several handlers are subscribed, all of them run, and
        /// InstantiatePrefab gets the GameObject returned by the last one.
        /// </summary>
        public static InstantiateDelegate InstantiateDelegates;
        public static DestroyDelegate DestroyDelegates;

        internal static GameObject InstantiatePrefab(GameObject prefab, Vector3 pos, Quaternion rot) {
            if (InstantiateDelegates != null) {
                return InstantiateDelegates(prefab, pos, rot);
            } else {
                return GameObject.Instantiate(prefab, pos, rot) as GameObject;
            }
        }

        internal static void DestroyInstance(GameObject instance) {
            if (DestroyDelegates != null) {
                DestroyDelegates(instance);
            } else {
                GameObject.Destroy(instance);
            }
        }
    }
}
