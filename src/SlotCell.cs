/*
 * A SlotScrollView cell that shows one reward string with its icon and holds its animator still at
 * the cell's scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using FancyScrollView;

public class SlotCell : FancyScrollViewCell<SlotScrollData, SlotScrollContext>
{
    // Animator controls based on scroll position.
    static readonly int scrollTriggerHash = Animator.StringToHash("scroll");

    [SerializeField] Text txtName = default;
    [SerializeField] StatuImage imgRewardIco = default;
    [SerializeField] Button button = default;
    [SerializeField] Animator animator = default;

    SlotScrollContext context;
    float currentPosition = 0;

    // Start listening for user's click.
    void Start()
    {
        button.onClick.AddListener(OnPressedCell);
        // Applies the pose for the current position, which may have been set before Start ran.
        UpdatePosition(currentPosition);
    }

    // This context will be passed from upper scroll view. The cell can communicate with its upper scroll view via this context.
    public override void SetContext(SlotScrollContext _context)
    {
        context = _context;
    }

    // Update item display.
    public override void UpdateContent(SlotScrollData itemData)
    {
        // The raw reward string is shown as the name.
        txtName.text = itemData.RewardStr;
        imgRewardIco.SetSprite(itemData.RewardStr.GetRewardIco());

    }

    // Update animation based on scroll position.
    public override void UpdatePosition(float position)
    {
        currentPosition = position;
        // The animator is parked at a normalized time equal to position with speed 0, so scrolling
        // drives the pose: position 0.5 shows the middle frame.
        animator.Play(scrollTriggerHash, -1, position);
        animator.speed = 0;
    }

    // Transmit user's click to the context.
    void OnPressedCell()
    {
        if (context != null)
        {
            context.OnPressedCell(this);
        }
    }
}
