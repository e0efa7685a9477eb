// Stand-in for the PoolManager plug-in (PathologicalGames), the half that src lacks:
// SpawnPoolsDict, the pools by name behind PoolManager.Pools.
using System.Collections.Generic;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (pools.TryGetValue(key, out pool) && pool != null) return pool;
                throw new KeyNotFoundException("A SpawnPool with the name '" + key + "' not found.");
            }
        }

        internal void Add(SpawnPool pool) { pools[pool.poolName] = pool; }

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out SpawnPool known) && known == pool) pools.Remove(pool.poolName);
        }
    }
}
