// Stand-in for the PoolManager plug-in (PathologicalGames), the half that src lacks: SpawnPool,
// a pool of instances per prefab. It registers itself in PoolManager.Pools under poolName (the
// object's name when empty); Spawn reuses a despawned instance or makes one through
// InstanceHandler; Despawn deactivates an instance and parks it under the given parent.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        /// <summary>The prefabs the pool knows by name; a name it does not know is loaded from Resources.</summary>
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        readonly Dictionary<string, Stack<Transform>> idle = new Dictionary<string, Stack<Transform>>();
        readonly Dictionary<Transform, string> spawnedFrom = new Dictionary<Transform, string>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name;
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public Transform Spawn(string prefabName) { return Spawn(prefabName, null); }

        public Transform Spawn(string prefabName, Transform parent)
        {
            Transform inst = null;
            Stack<Transform> stack;
            if (idle.TryGetValue(prefabName, out stack))
            {
                while (stack.Count > 0 && inst == null) inst = stack.Pop();
            }
            if (inst == null)
            {
                GameObject prefab = FindPrefab(prefabName);
                inst = InstanceHandler.InstantiatePrefab(prefab, prefab.transform.position, prefab.transform.rotation).transform;
                spawnedFrom[inst] = prefabName;
            }
            inst.SetParent(parent != null ? parent : transform);
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance) { Despawn(instance, transform); }

        public void Despawn(Transform instance, Transform parent)
        {
            string prefabName;
            if (!spawnedFrom.TryGetValue(instance, out prefabName))
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} was not spawned by this pool", poolName, instance.name));
                return;
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : transform);
            Stack<Transform> stack;
            if (!idle.TryGetValue(prefabName, out stack)) idle[prefabName] = stack = new Stack<Transform>();
            if (!stack.Contains(instance)) stack.Push(instance);
        }

        GameObject FindPrefab(string prefabName)
        {
            foreach (PrefabPool p in _perPrefabPoolOptions)
                if (p.prefab != null && p.prefab.name == prefabName) return p.prefab.gameObject;
            return Resources.Load<GameObject>(prefabName);
        }
    }

    /// <summary>One prefab a SpawnPool holds.</summary>
    public class PrefabPool
    {
        public Transform prefab;

        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }
}
