/*
 * Builds pipe shapes and turns them into pooled pipes on the board. Every GetPipeComponent
 * overload ends in the BasePipe overload, which spawns the "Pipe" prefab from the "Pipes" pool and
 * resets it. Recyle hands an object back to that same pool.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

namespace Plumber
{
    /// <summary>
    /// Makes pipes from the pool "Pipes" (prefab "Pipe") and takes them back.
    /// </summary>
    public class PipeManager : MonoSingleton<PipeManager>
    {
        public const string RES_PIPE_NAME = "Pipe";

        public BasePipe GetBasePipe(List<EDirection> directions, EPipeType ePipeType)
        {
            // The shape number comes from the set of open directions, and the pipe starts at front
            // 0.
            return new BasePipe(BasePipe.ToPipeNumber(directions), 0, ePipeType);
        }

        public PipeComponent GetPipeComponent(List<EDirection> directions, EPipeType ePipeType, out int pipeNumber)
        {
            BasePipe basePipe = GetBasePipe(directions, ePipeType);
            pipeNumber = basePipe.PipeNumber;
            return GetPipeComponent(basePipe);
        }

        /// <summary>
        /// A normal pipe of a level's data; the loader sets its role.
        /// </summary>
        public PipeComponent GetPipeComponent(int pipeNumber, int currentFront)
        {
            return GetPipeComponent(new BasePipe(pipeNumber, currentFront, EPipeType.Normal));
        }

        public PipeComponent GetPipeComponent(BasePipe basePipe)
        {
            PipeComponent pipeComponent = PoolManager.Pools["Pipes"].Spawn(RES_PIPE_NAME).GetComponent<PipeComponent>();
            // A spawned object may be a reused pipe. SetBasePipe clears its old colour, callback
            // and lock, so it must follow every spawn.
            pipeComponent.SetBasePipe(basePipe);
            return pipeComponent;
        }

        public void Recyle(GameObject pipe)
        {
            PoolManager.Pools["Pipes"].Despawn(pipe.transform);
        }
    }
}
