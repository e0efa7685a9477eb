using PathologicalGames;
using UnityEngine;

namespace Plumber
{
    /// <summary>
    /// A grid cell (the pooled "PipesEmpty" prefab). Its pipes stand under its child "PipeRoot";
    /// in the editor, signs under the cell mark a drawn vertex that has no pipe yet.
    /// </summary>
    public class EmptyPipeComponent : MonoBehaviour
    {
        public const string RES_PIPE_SIGN_NAME = "PipeSign";

        /// <summary>
        /// Index of the cell, row * columns + column.
        /// </summary>
        public int Vertex { get; set; }

        public Transform GetPipeRoot()
        {
            return transform.Find("PipeRoot");
        }

        public bool HasPipeComponents
        {
            get { return GetPipeRoot().GetComponentsInChildren<PipeComponent>().Length > 0; }
        }

        public bool HasSigns
        {
            get { return GetComponentsInChildren<PipeSign>().Length > 0; }
        }

        public void AddSign(EColor eColor)
        {
            Transform sign = PoolManager.Pools["Pipes"].Spawn(RES_PIPE_SIGN_NAME, transform);
            sign.localPosition = Vector3.zero;
            sign.GetComponent<PipeSign>().eColor = eColor;
        }

        public void RecyleSigns(EColor eColor)
        {
            SpawnPool spawnPool = PoolManager.Pools["Pipes"];
            foreach (PipeSign sign in GetComponentsInChildren<PipeSign>())
            {
                if (sign.eColor == eColor)
                {
                    spawnPool.Despawn(sign.transform, spawnPool.transform);
                }
            }
        }
    }
}
