/*
 * Drives the main menu. It reads the PlayerData singleton, fills the Shop with one item category
 * at a time, unlocks mission buttons up to the highest level reached, and starts scenes through
 * the "loading" scene. SetShop copies ownership, prices, levels and names from the chosen
 * PlayerData item array into Shop's parallel arrays, and Shop.SetShop then redraws. Horizontal
 * drags page the shop through the MoveToLeft and MoveToRight delegates. A coroutine polls
 * MIBEVO_Show every second to show or hide the earn buttons, and its IncentivizedComplited event
 * adds gold.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class MenuController : MonoBehaviour
{
    public GameObject[] rodModels;
    public GameObject[] bobberModels;
	public GameObject[] lineModels;
	public GameObject[] hookModels;

	[HideInInspector]
    public int countBoughtRods;

    private PlayerData Data;
    /// <summary>
    /// A no-op base for the move delegates, so they start non-null and Update can invoke them
    /// without a null check.
    /// </summary>
    private System.Action _emptyMove;
    public System.Action MoveToLeft, MoveToRight;

    public Button[] MissionButtons;
    public Shop shop;

    public Button[] shopItemButtons;
    public Button[] EarnButtons;

    private Vector3 startTouchPosition;
    public bool isEarnButtonNeeded = true;
	private int shopItemId = -1;
	/// <summary>
	/// The very first category fill does not call Shop.SetShop; every later fill does.
	/// </summary>
	private bool isItFirst = true;

    void Awake()
    {
        _emptyMove = () => { };
        MoveToLeft = _emptyMove;
        MoveToRight = _emptyMove;

        // Shop paging is chained onto the no-op with +=, so other code can append further handlers
        // to the same delegates.
        MoveToLeft += () =>
        {
            shop.MoveToLeft();
        };

        MoveToRight += () =>
        {
            shop.MoveToRight();
        };
    }

    public PlayerData GetData()
    {
        return Data;
    }

    void Start()
    {
        Data = PlayerData.instance;
		// Opens the Rods category first. Data must be assigned before this, because SetShop reads
		// the item arrays from it.
		OnShopItemButtonClick(0);

        // Subscribes to a static event; OnDestroy removes this same handler.
        MIBEVO_Show.IncentivizedComplited += AddAdReward;

        SetMissionButtonsActive();
        StartCoroutine(CheckIncentivized());
    }

    void SetShop(string s)
    {
        for (int i = 0; i < rodModels.Length; i++)
        {
            rodModels[i].SetActive(false);
        }
        for (int i = 0; i < bobberModels.Length; i++)
        {
            bobberModels[i].SetActive(false);
        }
        for (int i = 0; i < lineModels.Length; i++)
        {
			lineModels[i].SetActive(false);
        }
		for (int i = 0; i < hookModels.Length; i++)
		{
			hookModels[i].SetActive(false);
		}

        GameObject[] gameObjects;
        IItem[] items;
		// Categories are matched by substring. Bobbers, Reels and Baits are locked and have no
		// items. Any other string, including the empty string that GetStringById returns for an
		// unknown id, falls through to Hooks.
		if (s.Contains("Rods"))
		{
            shop.isLockItems = false;
            gameObjects = rodModels;
			items = Data.rods;
			shop.selectedItemId = Data.selectedRodId;
			shop.chances = FishData.instance.chanceToFish;
        }
		else if (s.Contains("Bobbers"))
        {
            // Locked categories leave shop.chances and the Shop's item arrays as the previous
            // category set them; Shop then shows its closed state.
            shop.isLockItems = true;
            gameObjects = null;
            items = null;
            shop.selectedItemId = 0;
        }
        else if (s.Contains("Reels"))
        {
            shop.isLockItems = true;
            gameObjects = null;
            items = null;
            shop.selectedItemId = 0;
        }
        else if (s.Contains("Lines"))
        {
            shop.isLockItems = false;
            gameObjects = lineModels;
            items = Data.lines;
            shop.selectedItemId = Data.selectedLineId;
			shop.chances = FishData.instance.chanceToFishLines;
        }
        else if (s.Contains("Baits"))
        {
            shop.isLockItems = true;
            gameObjects = null;
            items = null;
            shop.selectedItemId = 0;
        }
		else
        {
            shop.isLockItems = false;
            gameObjects = hookModels;
			items = Data.hooks;
			shop.selectedItemId = Data.selectedHookId;
			shop.chances = FishData.instance.chanceToFishHooks;
        }

		shop.productName = s;
        shop.shopObjects = gameObjects;
        // Only unlocked categories have an items array to copy.
        if (!shop.isLockItems)
        {

            // Shop indexes shopObjects, objectsBought, costs, params1 and names with one shared
            // curItem. So the model array and the item array for a category need matching lengths
            // and the same order.
            bool[] bought = new bool[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				bought[i] = items[i].bought;
			}
			shop.objectsBought = bought;

			int[] costs = new int[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				costs[i] = items[i].cost;
			}
            shop.costs = costs;

			string[] levels = new string[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				levels[i] = items[i].level.ToString();
			}
			shop.params1 = levels;
			string[] names = new string[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				names[i] = items[i].name.ToString();
			}
			shop.names = names;
        }
        shop.Data = Data;
    }

    void Update()
    {

        // The press position is stored on button down. On release, a horizontal drag of more than
        // 50 pixels pages the shop. For example, pressing at x 400 and releasing at x 300 gives
        // 100, which is more than 50, so MoveToLeft runs and Shop moves to the next item.
        if (Input.GetMouseButtonDown(0))
        {
            startTouchPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (startTouchPosition.x - Input.mousePosition.x > 50)
            {
                MoveToLeft();
            }
            else if (startTouchPosition.x - Input.mousePosition.x < -50)
            {
                MoveToRight();
            }
        }

    }

    private void SetMissionButtonsActive()
    {

        for (int i = 0; i < MissionButtons.Length; i++)
        {
            // Missions 0 through maxLevel are playable; with maxLevel 2, buttons 0, 1 and 2 are
            // enabled. Unlocked buttons turn off the second Image found on the button or its
            // children, and locked buttons turn off the first Text.
            if (i <= Data.maxLevel)
            {
                MissionButtons[i].interactable = true;
                MissionButtons[i].GetComponentsInChildren<Image>()[1].enabled = false;
            }
            else
            {
                MissionButtons[i].GetComponentsInChildren<Text>()[0].enabled = false;
                MissionButtons[i].interactable = false;
            }
        }
    }

    public void LoadScene(string s)
    {
        // The Loading component in the "loading" scene reads this name to load the target scene in
        // the background.
        Data.loadSceneName = s;
		SceneManager.LoadScene("loading");
    }

    public void OnEarnButtonClick()
    {
        MIBEVO_Show.Instance.ShowIncentivized();
    }

    public void OnMissionButtonClick(int id)
    {
        // A mission id of 0 or above; StartFreeFishing uses -1 instead.
        Data.selectedLevelId = id;
        LoadScene("game");
    }

    public void OnSwitchButtonClick()
    {
        // The category cycles between 0 and 1 only. From the initial -1, clicks give 0 (Rods),
        // then 1 (Bobbers), then 2, which wraps back to 0.
        shopItemId++;
        string s = string.Empty;

        if(shopItemId > 1)
        {
            shopItemId = 0;
        }

        s = GetStringById(shopItemId);

        SetShop(s);
        if (!isItFirst)
        {
            shop.SetShop();
        }
        else
        {
            isItFirst = false;
        }
    }

    public void OnShopItemButtonClick(int idButton)
    {
        string s = string.Empty;
        s = GetStringById(idButton);

        SetShop(s);
        if(!isItFirst)
        {
            shop.SetShop();
        }
        else
        {
            isItFirst = false;
        }
        for (int i = 0; i < shopItemButtons.Length; i++)
        {
            shopItemButtons[i].interactable = true;
        }
        // The button for the open category is disabled while all the others stay clickable;
        // idButton must be a valid index into shopItemButtons.
        shopItemButtons[idButton].interactable = false;
    }

    /// <summary>
    /// Maps ids 0 to 5 to category names in shop order; any other id yields the empty string.
    /// </summary>
    private string GetStringById(int id)
    {
        string s = string.Empty;
        switch (id)
        {
            case 0:
                s = "Rods";
                break;
            case 1:
                s = "Bobbers";
                break;
            case 2:
                s = "Reels";
                break;
            case 3:
                s = "Lines";
                break;
            case 4:
                s = "Baits";
				break;
			case 5:
                s = "Hooks";
                break;
            default:
                break;
        }

        return s;
    }

    private IEnumerator CheckIncentivized()
    {
        // One WaitForSeconds instance is reused for every loop pass. The loop runs until the
        // coroutine stops with this object.
        var time = new WaitForSeconds(1);
        while(true)
        {
            SetActiveEarButtons(MIBEVO_Show.IncentivizedAvailable);

            yield return time;
        }
    }

    private void SetActiveEarButtons(bool isActive)
    {
        for(int i = 0; i < EarnButtons.Length; i++)
        {
            // When isEarnButtonNeeded is false, the earn buttons stay hidden whatever
            // IncentivizedAvailable reports.
            if (isEarnButtonNeeded)
            {
                EarnButtons[i].gameObject.SetActive(isActive);
            }
            else
            {
                EarnButtons[i].gameObject.SetActive(false);
            }
        }
    }

    private void AddAdReward()
    {
        // Changes gold only in memory; PlayerData writes it to PlayerPrefs the next time SaveData
        // runs.
        Data.gold += 100;
    }

    private void OnDestroy()
    {
        // The event is static, so the handler leaves with this menu; a reloaded menu adds its own.
        MIBEVO_Show.IncentivizedComplited -= AddAdReward;
    }

    public void StartFreeFishing()
    {
        // -1 marks free fishing, distinct from the mission ids, which start at 0.
        Data.selectedLevelId = -1;
        LoadScene("game");
    }
}
