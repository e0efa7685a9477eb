/*
 * One palette toggle in the level editor: setInfo colours and labels it with its status, joins the
 * shared ToggleGroup and switches on only the status 1 item. When a toggle turns on, onChecked
 * makes its status the editor's current brush.
 */
using UnityEngine;
using UnityEngine.UI;
public class BlocksLevelModifyColorItem : MonoBehaviour {
    public Image image;
    public Text cellStatusText;
    public Toggle toggle;
    public int cellStatus;
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setInfo(int cellStatus, ToggleGroup group)
    {
        this.cellStatus = cellStatus;
        image.color = BlocksLevelSelectorItem.getColor(cellStatus);
        if (cellStatus == BlocksLevelGenerator.STATUS_NO_CELL)
        {
            // The STATUS_NO_CELL item gets a fixed text label instead of a number.
            cellStatusText.text = "边缘";
        }
        else 
        {
            cellStatusText.text = "" + cellStatus;
        }
        toggle.group = group;
        if(cellStatus == 1)
        {
            toggle.isOn = true;
        }
        else
        {
            toggle.isOn = false;
        }
    }

    public void onChecked(bool selected)
    {
        if(selected)
        {
            LogUtil.Log("++++++++++++++++change currenModifyCellStatus" + cellStatus);
            BlocksLevelModify.instance.currenModifyCellStatus = cellStatus;
        }
    }
}
