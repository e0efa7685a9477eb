/*
 * Shared by the view and its cells: the click callback and the selected index.
 */
using System;
using UnityEngine;

public class SlotScrollContext
{
    public Action<SlotCell> OnPressedCell;
    public int SelectedIndex;
}
