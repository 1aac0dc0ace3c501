/*
 * Shows one item category as a pager over models. The current index picks the model, price, level,
 * name and catch-chance row from parallel arrays that the menu supplies before each redraw.
 * OnEnable, also reached through SetShop, resets to item 0; for a locked category it instead hides
 * the buy button, shows "Closed" and shows the lock panel. The buy button either spends gold to
 * mark an item bought or selects an owned item, and both paths save PlayerData and redraw. Arrows
 * and swipes move the index within bounds and toggle which arrow is clickable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    [HideInInspector]
    public GameObject[] shopObjects;
    [HideInInspector]
    public bool[] objectsBought;
    public int[] costs;
    public Button buyButton;
    public Button leftButton;
    public Button rightButton;
    public Text costText, goldText;
    public GameObject coinInBuyButton;
    private int curItem;
    [HideInInspector]
    public PlayerData Data;
    public Text param1Text;
    [HideInInspector]
    public string[] params1;
    public GameObject LockItem, Statistic;
    public bool isLockItems;
    private TableStatistic statictic;
    /// <summary>
    /// One row per item, from which SetChances reads 10 columns.
    /// </summary>
    public float[,] chances;
    public Text itemNameText;
    [HideInInspector]
    public string[] names;
	/// <summary>
	/// The index of the item currently in use in this category, shown as "Choosed".
	/// </summary>
	public int selectedItemId = -1;
    private GameObject buyButtonGO;
    public string productName = string.Empty;

    void Awake()
    {
        statictic = GetComponent<TableStatistic>();
        buyButtonGO = buyButton.gameObject;
    }

	void OnEnable()
	{
        if (!isLockItems)
        {
            curItem = 0;
            UpdateGoldText();
            GetCurrentItemInfo();
            leftButton.interactable = false;
            rightButton.interactable = true;
        }
        else
        {
            UpdateGoldText();
            leftButton.interactable = false;
            rightButton.interactable = false;
            coinInBuyButton.SetActive(false);
            costText.text = "Closed";
            buyButton.interactable = false;
            buyButtonGO.SetActive(false);
            itemNameText.text = string.Empty;
        }

        // Locked categories show LockItem and hide the statistic table; unlocked ones do the
        // reverse.
        CloseItemActive(isLockItems);
	}

    public void SetShop()
    {
        OnEnable();
    }

    /// <summary>
    /// A left swipe moves to the next item (+1); a locked category has no items to page.
    /// </summary>
    public void MoveToLeft()
    {
        if (gameObject.activeSelf && !isLockItems)
        {
            OnArrowButtonDown(1);
        }
    }

    public void MoveToRight()
    {
        if (gameObject.activeSelf && !isLockItems)
        {
            OnArrowButtonDown(-1);
        }
    }

	/// <summary>
	/// An argument of 1 moves to the next item and -1 to the previous one; at either end the index
	/// stays put. For example, with 4 items and curItem 2, 1 moves to 3, which is the last item, so
	/// the right arrow is disabled and the left one enabled.
	/// </summary>
	public void OnArrowButtonDown(int i)
	{
		// Hides the outgoing model before the index changes; GetCurrentItemInfo then shows the new
		// one.
		shopObjects[curItem].SetActive(false);

		if (i == 1)
		{
			if (curItem < shopObjects.Length - 1)
			{
				curItem++;
				if (curItem == shopObjects.Length - 1)
				{
					rightButton.interactable = false;
				}
                leftButton.interactable = true;
			}
		}
		else if (i == -1)
		{
			if (curItem > 0)
			{
				curItem--;
                if (curItem == 0)
                {
                    leftButton.interactable = false;
                }
				rightButton.interactable = true;
			}
		}
		else
		{
			Debug.Log("arrowTurnEror");
		}

		GetCurrentItemInfo();
	}

	void GetCurrentItemInfo()
	{
		shopObjects[curItem].SetActive(true);
		SetChances();
		coinInBuyButton.SetActive(true);
		costText.text = costs[curItem].ToString();
		param1Text.text = "Level: " + params1[curItem];
        itemNameText.text = names[curItem];
		// There are three states. Owned and selected hides the button and shows "Choosed". Owned
		// but not selected offers "Choose". Not owned shows the price and enables the button only
		// if gold covers it.
		if (objectsBought[curItem])
		{
			if (selectedItemId == curItem)
			{
                buyButtonGO.SetActive(false);
                buyButton.interactable = false;
				costText.text = "Choosed";
                coinInBuyButton.SetActive(false);
			}
			else
			{
                buyButtonGO.SetActive(true);
                buyButton.interactable = true;
				costText.text = "Choose";
				coinInBuyButton.SetActive(false);
			}
		}
		else
		{
			BuyButtonCheck();
		}
	}

    private void SetChances()
    {
        // Always takes 10 entries, so each row of chances needs at least 10 columns.
        float[] chance = new float[10];
        for(int i = 0; i < chance.Length; i++)
        {
            chance[i] = chances[curItem, i];
        }

        statictic.SetChances(chance);
    }

	void UpdateGoldText()
	{
		goldText.text = Data.gold.ToString();
	}

	void BuyButtonCheck()
	{
		// Gold equal to the price counts as enough; for example, gold 800 and cost 800 enables the
		// button.
		bool isEnough = (Data.gold >= costs[curItem]) ? true : false;

		buyButton.interactable = isEnough;
        buyButtonGO.SetActive(true);
    }

	public void OnBuyButtonClick()
	{
		if (!objectsBought[curItem])
		{
			// Spends the price without checking gold again, relying on BuyButtonCheck to disable
			// the button when gold is short.
			Data.gold -= costs[curItem];
			SaveToData();
			SaveBought();
			// Ownership is saved before the redraw, so the item now shows "Choose" because it is
			// owned but not yet selected.
			Data.SaveData();
			GetCurrentItemInfo();
			UpdateGoldText();
		}
		else
		{
			SelectItem();
		}
	}

    public void OnHomeButtonClick()
    {
        if (!isLockItems && shopObjects[curItem] != null)
        {
            shopObjects[curItem].SetActive(false);
        }
    }

    void SaveBought()
    {
		objectsBought[curItem] = true;
		// The category is found by substring of productName, which the menu sets for each
		// category.
		if (productName.Contains("Rods"))
		{
			Data.rods[curItem].bought = true;
		}
        else if (productName.Contains("Bobbers"))
        {
            Data.bobbers[curItem].bought = true;
        }
		else if (productName.Contains("Lines"))
        {
			Data.lines[curItem].bought = true;
		}
		else if (productName.Contains("Hooks"))
		{
            Data.hooks[curItem].bought = true;
		}
	}

    void SelectItem()
    {
        if (productName.Contains("Rods"))
        {
            Data.selectedRodId = curItem;
        }
        else if (productName.Contains("Bobbers"))
        {
            Data.selectedBobberId = curItem;
        }
        else if (productName.Contains("Lines"))
        {
            Data.selectedLineId = curItem;
        }
        else if (productName.Contains("Hooks"))
        {
            Data.selectedHookId = curItem;
        }
        
        // Updating selectedItemId makes the redraw show this item as "Choosed".
        selectedItemId = curItem;
        Data.SaveData();
        GetCurrentItemInfo();
	}

    void SaveToData()
    {
		if (productName.Contains("Rods"))
		{
			Data.rods[curItem].bought = true;
		}
		else if (productName.Contains("Bobbers"))
		{
			Data.bobbers[curItem].bought = true;
		}
    }

    private void CloseItemActive(bool isActive)
    {
        LockItem.SetActive(isActive);
        Statistic.SetActive(!isActive);
    }
}
