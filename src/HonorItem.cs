/*
 * Renders one slot in the honor tier strip. A tier slot shows a level label plus a flag and an
 * icon fetched from HonorView in colored or gray form. The strip's edges use a left or right end
 * bar, or an empty slot. HonorView.init creates each slot and calls exactly one of the setters on
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
public class HonorItem : MonoBehaviour {

    public Image flagIcon;
    public Image honorIcon;
    public Text levelDes;
    public Text currentLevelText;
    public GameObject normalPanel;
    public GameObject barLeftPanel;
    public GameObject barRightPanel;
    public GameObject currentLevelPanel;
    void Start () {
		
	}
		
	void Update () {
		
	}
    /// <summary>
    /// index is the slot's tier and currentHonorIndex is the player's tier. Example with current 2:
    /// index 2 shows full-size colored sprites and the current-level panel, with levelDes hidden.
    /// Index 3 shows 0.8-scale gray sprites, and index 1 shows 0.8-scale colored sprites.
    /// </summary>
    public void setHonorItem(HonorView honorView, int index, int currentHonorIndex)
    {
        
        List<int>honorLevels = HonorManager.getHonorLevels();
        // Both labels get the same text; which one is visible depends on whether this slot is the
        // current tier.
        levelDes.text = "LV." + honorLevels[index];
        currentLevelText.text = "LV." + honorLevels[index];
        
        if (currentHonorIndex == index)
        {
            flagIcon.transform.localScale = Vector3.one;
            levelDes.enabled = false;
            currentLevelPanel.SetActive(true);
            flagIcon.sprite = honorView.getHonorFlag(index, true);
            honorIcon.sprite = honorView.getHonorIcon(index, true);
        } else if (currentHonorIndex < index)
        {
            flagIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            flagIcon.sprite = honorView.getHonorFlag(index, false);
            honorIcon.sprite = honorView.getHonorIcon(index, false);
            levelDes.enabled = true;
            currentLevelPanel.SetActive(false);
        } else if (currentHonorIndex > index)
        {
            flagIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            flagIcon.sprite = honorView.getHonorFlag(index, true);
            honorIcon.sprite = honorView.getHonorIcon(index, true);
            levelDes.enabled = true;
            currentLevelPanel.SetActive(false);
        } else
        {
            flagIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            levelDes.enabled = true;

        }
    
    }

    /// <summary>
    /// Hides the normal tier content and turns on one bar; the other bar is left unchanged.
    /// </summary>
    public void setEndBar(bool isLeftBar)
    {
        normalPanel.SetActive(false);
        if (isLeftBar)
        {
            barLeftPanel.SetActive(true);
        } else
        {
            barRightPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Hides all three panels, leaving a blank slot that pads each end of the strip.
    /// </summary>
    public void setEmput()
    {
        normalPanel.SetActive(false);
        barLeftPanel.SetActive(false);
        barRightPanel.SetActive(false);
    }

}
