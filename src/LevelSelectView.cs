/*
 * Builds one button per level of the current section from its progress count, keeps them in
 * mCaches and clears them on exit. A button starts its level through LevelManager, and back swaps
 * this view for the section list.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The levels of LevelManager's current section, the finished ones marked. The finished levels and
/// the next one can be played; back returns to the section list.
/// </summary>
public class LevelSelectView : AnimateView
{
    public Text title;

    public GameObject content;

    public GameObject levelItem;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
        InitUI();
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        ClearCaches();
        SetActive(false);
    }

    void InitUI()
    {
        ResponseSection section = LevelManager.getCurrentSection();
        int progress = LevelManager.getProgress(section.Id);
        title.text = section.Name;
        for (int i = 0; i < section.Count; i++)
        {
            // This is a copy made on each pass, so each click handler keeps its own level index
            // rather than the loop's final value.
            int level = i;
            GameObject item = Instantiate(levelItem, content.transform, false);
            item.name = (i + 1).ToString();
            item.transform.Find("txtLevel").GetComponent<Text>().text = (i + 1).ToString();
            // With progress 3, levels 1 to 3 show as finished and levels 1 to 4 can be tapped,
            // while the rest stay locked.
            item.transform.Find("imgFinished").gameObject.SetActive(i < progress);
            Button button = item.GetComponent<Button>();
            button.interactable = i <= progress;
            button.onClick.AddListener(() => LevelManager.playGame(LevelManager.gameType, section.Id, level));
            mCaches.Add(item);
        }
    }

    public void OnBtnBackClicked()
    {
        this.UIPopSelf(UIType.LevelSelectView);
        Singleton<ContextManager>.Instance.Push(new SectionSelectContext());
    }
}
