/*
 * Shows one editor cell in its status colour; when clicked, it repaints itself with the editor's
 * current status and records that status in BlocksLevelModify's copy through the flat index stored
 * by setStatus.
 */
using UnityEngine;
using UnityEngine.UI;
public class BlocksLevelModifyCellStatusItem : MonoBehaviour {
    public Image image;
    int index;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setStatus(int index, int cellStatus)
    {
        this.index = index;
        image.color = BlocksLevelSelectorItem.getColor(cellStatus);
    }

    public void onClicked()
    {
        setStatus(index, BlocksLevelModify.instance.currenModifyCellStatus);
        BlocksLevelModify.instance.changeCellStatusToCurrentModify(index);
    }
}
