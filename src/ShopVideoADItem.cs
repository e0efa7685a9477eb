/*
 * Shop item built on BaseShopAnimItem with a settable title text.
 */
using UnityEngine;
using UnityEngine.UI;



	public class ShopVideoADItem : BaseShopAnimItem
	{

	    public Text txtTitle;

	    public void SetTitle(string title)
	    {
	        txtTitle.text = title;
	    }
	}
