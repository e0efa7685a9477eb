/*
 * Context for UnLockGameView carrying IsTempUnlock, false unless the caller passes true.
 */
using Pelvavik;
using UnityEngine;

public class UnLockGameContext : BaseContext
{
    public bool IsTempUnlock;
    public UnLockGameContext(bool isTempUnlock = false) : base(UIType.UnLockGameView)
    {
        IsTempUnlock = isTempUnlock;
    }
}
