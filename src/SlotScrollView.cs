/*
 * Scrolls reward cells in a loop while spinning. BeginSpin sets IsSpin, whose setter stops all
 * coroutines and restarts LoopSpin only when true. Each step scrolls to the next index and waits
 * for that scroll's duration. Clicking a cell scrolls to it and records it as the selected index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FancyScrollView;

public class SlotScrollView : FancyScrollView<SlotScrollData, SlotScrollContext>
{
    [SerializeField] ScrollPositionController scrollPositionController = default;

    private int nextIndex = 0;

    private bool isSpin = false;

    Coroutine coroutine;

    float delay = 0.1f;

    public bool IsSpin
    {
        get => isSpin;
        private set
        {
            isSpin = value;
            // Stopping first means false halts the loop, and true never leaves two loops running.
            StopAllCoroutines();

            if (value)
            {
               coroutine = StartCoroutine(LoopSpin());
            }
        }
    }

    [SerializeField]
    private float startSpeed = 0.4f;
    [SerializeField]
    private float intervalSpeed = 10f;
    [SerializeField]
    private float endLoopSpeed = 0.25f;


    void Awake()
    {
        // Observe changes in scroll position.
        scrollPositionController.OnUpdatePosition(UpdatePosition);

        var context = new SlotScrollContext();

        // Callback when user clicks cell.
        context.OnPressedCell = OnPressedCell;
        SetContext(context);
    }

    IEnumerator LoopSpin()
    {
        var t = 0f;
        while (isSpin)
        {
            // Step time eases from startSpeed to endLoopSpeed. t grows by one frame's deltaTime
            // times intervalSpeed per step, so at 60 fps it gains about 0.17 a step, and the 0.25
            // minimum arrives after six steps.
            var realDelay = Mathf.Lerp(startSpeed, endLoopSpeed, t);
            t += Time.deltaTime * intervalSpeed;
            scrollPositionController.ScrollTo(nextIndex, realDelay);
            yield return new WaitForSeconds(realDelay);
            nextIndex = cellData.GetNextIndex(nextIndex);
        }
    }

    

    public void UpdateData(List<SlotScrollData> data)
    {
        cellData = data;

        scrollPositionController.SetDataCount(cellData.Count);
        UpdateContents();
    }

    // Callback when user clicks cell
    void OnPressedCell(SlotCell cell)
    {
        scrollPositionController.ScrollTo(cell.DataIndex, 0.4f);

        // set SelectedIndex
        context.SelectedIndex = cell.DataIndex;

        UpdateContents();
    }

    public void BeginSpin(bool isSpin)
    {
        IsSpin = isSpin;
    }
}
