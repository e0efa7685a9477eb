/*
 * Keeps an ordered list of candidate dialogs and, when asked, shows only the first one whose
 * NeedShow check passes, or reports whether any of them would pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogLogic : BaseMonoSingleton<DialogLogic>
{
    /// <summary>
    /// Stays null until Initialize runs. Both query methods treat null like an empty list, but Add
    /// appends to it directly, so Initialize must come first.
    /// </summary>
    private List<IDiaplayDialog> mDialogs = null;


    //只由HomeScene调用
    public void Initialize(params IDiaplayDialog[] dialogs)
    {
        mDialogs = new List<IDiaplayDialog>();
        foreach (var dialog in dialogs)
        {
            mDialogs.Add(dialog);
        }
    }

    public void Add(IDiaplayDialog priorityDialog)
    {
        mDialogs.Add(priorityDialog);
    }

    //只能调用一次
    public void DisplayDialog()
    {
        if (mDialogs == null || mDialogs.Count <= 0)
            return;
        // List order is priority: with dialogs A, B, C where B and C both need showing, only B is
        // shown and the loop stops.
        for (var i = 0; i < mDialogs.Count; i++)
        {
            var dialog = mDialogs[i];
            if (dialog.NeedShow())
            {
                dialog.Show();
                break;
            }
        }
    }

    public bool IsNeedShow()
    {
        if (mDialogs == null || mDialogs.Count <= 0)
            return false;
        for (var i = 0; i < mDialogs.Count; i++)
        {
            var dialog = mDialogs[i];
            if (dialog.NeedShow())
            {
                return true;
            }
        }

        return false;
    }
}
