/*
 * Carries the temporary-unlock flag; the section id is static, so the most recently built
 * context's id wins.
 */
using Pelvavik;
using UnityEngine;

public class UnLockSectionContext : BaseContext
{
	public bool IsTempUnlock;
	public static int SectinID;
	public UnLockSectionContext( int sectionId, bool isTempUnlock = false  ) : base(UIType.UnLockSectionView)
	{
		SectinID = sectionId;
		IsTempUnlock = isTempUnlock;
	}
}
