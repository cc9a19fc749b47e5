/*
 * The panel that sells an item (allfit, bomb or shove) for itemPrice coins. TouchGame opens it, locks
 * the board and sets GameData.cBuyItem; buyItem pays and gives one of that item, closePanel shuts it.
 * Either way out unlocks the board.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelBuyItem : MonoBehaviour
{
	public const int itemPrice = 200;
	public Text lbInfo;

	public void refreshInfo(string itemName)
	{
		lbInfo.text = itemName + ": " + itemPrice + " coins";
	}

	public void buyItem()
	{
		GameData data = GameData.getInstance();
		if (data.cCoin < itemPrice)
		{
			lbInfo.text = "Not enough coins";
			return;
		}

		data.cCoin -= itemPrice;
		switch (data.cBuyItem)
		{
			case "allfit":
				data.nAllFit = 1;
				PlayerPrefs.SetInt("nAllFit", 1);
				break;
			case "bomb":
				data.nBomb = 1;
				PlayerPrefs.SetInt("nBomb", 1);
				break;
			case "shove":
				data.nShove = 1;
				PlayerPrefs.SetInt("nShove", 1);
				break;
		}
		GameObject.Find("gridbg").GetComponent<TouchGame>().itemBought(data.cBuyItem);
		closePanel();
	}

	public void closePanel()
	{
		gameObject.SetActive(false);
		GameData.getInstance().isLock = 0;
	}
}
