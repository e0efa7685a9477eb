// Stand-in for the LoopScrollRect plug-in (UnityEngine.UI): LoopScrollPrefabSource, the pool of
// rows made from the Resources prefab prefabName.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName;

        GameObject prefab;
        readonly Stack<GameObject> pool = new Stack<GameObject>();

        /// <summary>A pooled row, or a new copy of the prefab.</summary>
        public virtual GameObject GetObject()
        {
            while (pool.Count > 0)
            {
                GameObject go = pool.Pop();
                if (go != null)
                {
                    go.SetActive(true);
                    return go;
                }
            }
            if (prefab == null) prefab = Resources.Load<GameObject>(prefabName);
            return Object.Instantiate(prefab);
        }

        /// <summary>Takes the row out of the list (inactive, unparented) to be handed out again.</summary>
        public virtual void ReturnObject(Transform go)
        {
            go.gameObject.SetActive(false);
            go.SetParent(null, false);
            pool.Push(go.gameObject);
        }
    }
}
