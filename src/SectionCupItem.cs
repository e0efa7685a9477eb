/*
 * Shows the cup sprite in color when earned and gray otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
public class SectionCupItem : MonoBehaviour {

    public Image cup;
    public Sprite cupIcon;
    public Sprite cupGray;
    void Start () {
		
	}
	
	
	void Update () {
		
	}

    public void setCup(bool got)
    {
        cup.sprite=!got ? cupGray : cupIcon;
    }
}
