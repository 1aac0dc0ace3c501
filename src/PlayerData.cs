/*
 * Keeps gold, level progress, equipment selections and the shop item catalogue in a singleton that
 * survives scene loads, persisting them through PlayerPrefs. Awake rebuilds the catalogue with
 * fixed prices and default ownership. The first instance then keeps itself across loads and reads
 * saved values over that catalogue, while later copies destroy themselves. The presence of the
 * GoldCurrent key decides whether a save exists. Shop saves after purchases and selections, and
 * everything is saved again on quit.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public static PlayerData instance;

    public int gold, maxLevel;
    public int selectedRodId, selectedLineId, selectedHookId, selectedLevelId;
    [HideInInspector]
    public Rod[] rods;
    [HideInInspector]
    public Bobber[] bobbers;
    [HideInInspector]
    public Reel[] reels;
    [HideInInspector]
    public FishingLine[] lines;
    [HideInInspector]
    public Bait[] baits;
    [HideInInspector]
    public Hook[] hooks;
    public bool tutorialShow;
    public string loadSceneName = string.Empty;
    public int selectedBobberId = 1;
	public int countLevels = 30;

    void Awake()
    {
        // Initialize runs before the singleton check. LoadData depends on this order, because it
        // loops over the arrays built here.
        Initialize();

        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            LoadData();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void SetRods()
    {
        // The array index is the item id used by selectedRodId and by the shop's model arrays.
        // Item 0 is free and owned from the start.
        rods = new Rod[8];

		rods[0] = new Rod(0, 0, true, "Fishing Rod");
		rods[1] = new Rod(1, 700, false, "Forager MKI");
		rods[2] = new Rod(2, 2600, false, "Fishmonger XL");
		rods[3] = new Rod(3, 5300, false, "Forager MKII");
        rods[4] = new Rod(4, 6200, false, "Super Fisherman");
        rods[5] = new Rod(5, 7300, false, "Sushi Katana");
        rods[6] = new Rod(6, 9200, false, "Fishbourne GTX");
        rods[7] = new Rod(7, 10400, false, "Poseidon's Hand");
    }

    void SetBobbers()
    {
        bobbers = new Bobber[3];

			bobbers[0] = new Bobber(0, 0, true);
			bobbers[1] = new Bobber(0, 800, false);
            bobbers[2] = new Bobber(0, 1100, false);
    }

	void SetReels()
	{
		reels = new Reel[3];

		reels[0] = new Reel(0, 0, true);
		reels[1] = new Reel(1, 800, false);
		reels[2] = new Reel(2, 1100, false);
	}

    void SetLines()
    {
		lines = new FishingLine[4];

		lines[0] = new FishingLine(0, 0, true, "Pants rubber");
		lines[1] = new FishingLine(1, 800, false, "Sea-Line");
		lines[2] = new FishingLine(2, 1100, false, "Braid Line");
        lines[3] = new FishingLine(3, 1200, false, "Kevlar Cord");
    }

    void SetBaits()
    {
		baits = new Bait[3];

		baits[0] = new Bait(0, 0, true);
		baits[1] = new Bait(1, 800, false);
        baits[2] = new Bait(2, 1100, false);
    }

    void SetHooks()
    {
        hooks = new Hook[4];

        hooks[0] = new Hook(0, 0, true, "Bended nail");
        hooks[1] = new Hook(1, 800, false, "Fly-Hook");
        hooks[2] = new Hook(2, 1100, false, "Grapling hook");
        hooks[3] = new Hook(3, 1300, false, "Catchemall hook");
    }

    void Initialize()
    {
        SetRods();
        SetBobbers();
        SetReels();
        SetLines();
        SetBaits();
        SetHooks();
    }

    public void LoadData()
    {
        Debug.Log("Load data");
        // Without a GoldCurrent key, defaults are applied and no other key is read.
        if (!PlayerPrefs.HasKey("GoldCurrent"))
        {
            LoadDefault();
            return;
        }

		gold = PlayerPrefs.GetInt("GoldCurrent");
		selectedLevelId = PlayerPrefs.GetInt("selectedLevelId");

		selectedRodId = PlayerPrefs.GetInt("selectedRodId");
		selectedLineId = PlayerPrefs.GetInt("selectedLineId");
		selectedHookId = PlayerPrefs.GetInt("selectedHookId");
        selectedBobberId = PlayerPrefs.GetInt("selectedBobberId");
        maxLevel = PlayerPrefs.GetInt("maxLevel");

        for (int i = 0; i < rods.Length; i++)
        {
			// PlayerPrefs.GetInt returns 0 for a missing key, so an item with no stored flag loads
			// as not bought.
			rods[i].bought = (PlayerPrefs.GetInt("rodsBought" + i.ToString()) == 1) ? true : false;
        }

		for (int i = 0; i < bobbers.Length; i++)
		{
			bobbers[i].bought = (PlayerPrefs.GetInt("bobbersBought" + i.ToString()) == 1) ? true : false;
		}

        for (int i = 0; i < lines.Length; i++)
        {
			lines[i].bought = (PlayerPrefs.GetInt("linesBought" + i.ToString()) == 1) ? true : false;
        }

		for (int i = 0; i < hooks.Length; i++)
		{
			hooks[i].bought = (PlayerPrefs.GetInt("hooksBought" + i.ToString()) == 1) ? true : false;
		}

        tutorialShow = (PlayerPrefs.GetInt("tutorialShow") == 1) ? true : false;
    }

    void LoadDefault()
    {
		gold = 0;
        selectedLevelId = 0;
		maxLevel = 0;

        // Debug builds start with 100000000 gold and maxLevel equal to countLevels (30 by
        // default), which unlocks every mission button.
        if(Debug.isDebugBuild)
        {
			gold = 100000000;
			maxLevel = countLevels;
        }

        tutorialShow = false;

        // Rebuilding the catalogue resets every item's ownership to its default, with only item 0
        // of each category owned.
        Initialize();
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt("GoldCurrent", gold);
        PlayerPrefs.SetInt("selectedLevelId", selectedLevelId);

        PlayerPrefs.SetInt("selectedRodId", selectedRodId);
        PlayerPrefs.SetInt("selectedBobberId", selectedBobberId);
		PlayerPrefs.SetInt("selectedLineId", selectedLineId);
		PlayerPrefs.SetInt("selectedHookId", selectedHookId);
        PlayerPrefs.SetInt("maxLevel", maxLevel);

        for (int i = 0; i < rods.Length; i++)
        {
			// Each ownership flag is stored as 1 or 0 under the category prefix plus the index,
			// for example rodsBought3.
			PlayerPrefs.SetInt("rodsBought" + i.ToString(), (rods[i].bought) ? 1 : 0);
        }

		for (int i = 0; i < bobbers.Length; i++)
		{
			PlayerPrefs.SetInt("bobbersBought" + i.ToString(), (bobbers[i].bought) ? 1 : 0);
        }

        for (int i = 0; i < lines.Length; i++)
        {
			PlayerPrefs.SetInt("linesBought" + i.ToString(), (lines[i].bought) ? 1 : 0);
        }

		for (int i = 0; i < hooks.Length; i++)
		{
			PlayerPrefs.SetInt("hooksBought" + i.ToString(), (hooks[i].bought) ? 1 : 0);
        }

        PlayerPrefs.SetInt("tutorialShow", tutorialShow ? 1 : 0);

        // Writes the PlayerPrefs values set above to disk.
        PlayerPrefs.Save();
    }

    private void OnApplicationQuit()
    {
        SaveData();
    }

    public void SetTutorialShownAndSave()
    {
        tutorialShow = true;
        // Sets only the tutorial key; the other values are written when SaveData next runs.
        PlayerPrefs.SetInt("tutorialShow", tutorialShow ? 1 : 0);
    }

    /// <summary>
    /// ContextMenu lets this run from the component's menu in the Inspector.
    /// </summary>
    [ContextMenu("Clear")]
    public void ClearData()
    {
        // Removes every PlayerPrefs key and resets the catalogue; gold, levels and selections
        // already in memory stay as they are.
        PlayerPrefs.DeleteAll();
        Initialize();
    }
}
