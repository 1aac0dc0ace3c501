/*
 * Runs one fishing session. Start equips the saved rod and bobber, wires the swipe and timer
 * events, and in competition mode starts the timer and the bots. A button press starts the casting
 * slider, and EndCasting schedules a bite 3 to 5 seconds later. SetFishPesk then measures the
 * bobber distance and sets isFishPeck, which makes Update drive tension and reel the bobber each
 * frame, pausing while a swipe prompt is shown. StopFishing either rolls a fish against the level,
 * line and hook chances or shows a failure popup, and EndGame turns the player's table place into
 * gold and saves.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    //инстанция
    public static GameController instance;

    //полезные штучки
    GameObject rod;
    /// <summary>
    /// Indexed by PlayerData.selectedRodId; the chosen rod is moved under rodPlace by SetRod.
    /// </summary>
    public GameObject[] rods;
    public Transform rodPlace;
    GameObject bobber;
    public GameObject[] bobbers;
    Transform bobberPlace;
    public PlayerController player;
    public ArrowController arrows;
    public SliderController slides;
    public TouchController touchs;
    public StartFishingSliderController startFishingSlider;

    PlayerData Data;
    public float playerCurrentFishWeight;
    public PlayerTableController playerTableCompetition;
    public PlayerTableController playerTableFree;
    public string[] playerNames;
    public FishInfoController fishInfo;

    public Timer timer;
    public BotController bots;
    public GameMenuController gameMenu;

    /// <summary>
    /// GetCurrentReward reads indices 0 to 3, so this needs at least four entries.
    /// </summary>
    public int[] defaultRewardsFromPlaces;

    /// <summary>
    /// The selected rod's level, used as the row of FishData.chanceToFish in GetFish.
    /// </summary>
    int curFishingLevel = 0;
    public bool isFreeFishing = false;

    //вращатели
    public float rotatorSpeedFish = 550;
    public float rotatorSpeedPlayer = -800;

    float _tension;
    /// <summary>
    /// The stored value is clamped for display, but the end check uses the raw value, so any write
    /// at or past 0 or 1 ends the catch as a failure. Example: 0.98 + 0.03 = 1.01 shows the slider
    /// full, then resets tension to startTensionValue and calls StopFishing(false).
    /// </summary>
    public float tension
    {
        get { return _tension; }
        set
        {
            _tension = Mathf.Clamp01(value); gameMenu.SetTension(_tension);
            if (value <= 0 || value >= 1)
            {
                _tension = startTensionValue;
                StopFishing(false);
            }
        }
    }
    public float startTensionValue = 0.5f;
    public float maxGoodTension = 0.7f;
    public float minGoodTendion = 0.3f;
    /// <summary>
    /// Per second. From 0.5, holding the button reaches 1 after about 1.67 s, and letting go
    /// reaches 0 after 2.5 s.
    /// </summary>
    public float tensionModifFish = -0.2f;
    public float tensionModifPlayer = 0.3f;

    float curDistanceToFish;
    /// <summary>
    /// Overwritten in SetFishPesk with the real player-to-bobber distance; curDistanceToFish counts
    /// down from it, and their ratio places the swipe prompts.
    /// </summary>
    public float distanceToFish = 10;

    public float changeDistanceModif = 10;
    [HideInInspector]
    public bool isFishPeck;
    bool isFishingButtonDown;

    public int maxMissSwipes = 2;
    [HideInInspector]
    public bool isCast = false;
    bool isNiceCasting = false;

    Vector3 startBobberPosition;
    bool firstSwipe;
    bool secondSwipe;
    [HideInInspector]
    public bool endSwipe;

    float distanceChangedValue;

    [HideInInspector]
    public bool swipeShowNow;

    void Awake()
    {
        // Set in Awake so it exists before any Start runs; GameMenuController reads swipeShowNow,
        // endSwipe and player through it.
        instance = this;
    }

    void Start()
    {
        GMHZ_Show.Instance.ShowNow();
        Data = PlayerData.instance;
        // A negative selectedLevelId means free fishing.
        isFreeFishing = Data.selectedLevelId < 0 ? true : false;

        rod = rods[Data.selectedRodId];
        bobber = bobbers[Data.selectedBobberId];

        curFishingLevel = Data.rods[Data.selectedRodId].level;

        SetRod(rod);
        SetBobber(bobber);

        slides.EndSlides += () =>
        {
        };

        // Every swipe shakes the bobber and passes a direction code to CheckSwipe: left 0, right
        // 1, up 2, down 4.
        touchs.MoveLeft += () =>
        {
            ShakeBobber();
            gameMenu.swipes.CheckSwipe(0);
        };
        touchs.MoveUp += () =>
        {
            ShakeBobber();
            gameMenu.swipes.CheckSwipe(2);
        };
        touchs.MoveRight += () =>
        {
            ShakeBobber();
            gameMenu.swipes.CheckSwipe(1);
        };
        touchs.MoveDown += () =>
        {
            ShakeBobber();
            gameMenu.swipes.CheckSwipe(4);
        };

        timer.TimeEnd += () =>
        {
            EndGame();
        };

        gameMenu.SetActiveFreeInterface(isFreeFishing);

        if (!isFreeFishing)
        {
            playerTableCompetition.SetNames(playerNames);
            timer.StartTimer();
            bots.playerTable = playerTableCompetition;
            bots.curLevel = Data.selectedLevelId;
            bots.countLevels = Data.countLevels;
            bots.StartBots();
        }
        else
        {
            timer.DeactivateTimer();
            playerTableFree.SetNames(playerNames);
        }
    }

    void SetRod(GameObject rod)
    {
        
        Transform rodAnchor = rod.transform;

        // The rod's child named LineAnchor becomes the player's line anchor.
        player.AnchorOnRod = rodAnchor.FindChild("LineAnchor");

        rodAnchor.SetParent(rodPlace);

        rodAnchor.localPosition = Vector3.zero;
        rodAnchor.localRotation = new Quaternion();

        player.rodTransform = rodAnchor;
        player.rod = rod;
    }
    /// <summary>
    /// Unlike the rod, the bobber is not reparented; its own transform serves as the line anchor.
    /// </summary>
    void SetBobber(GameObject bobber)
    {

        Transform bobberAnchor = bobber.transform;

        player.AnchorOnBobber = bobberAnchor;

        player.bobberTransform = bobberAnchor;
        player.bobber = bobber;
    }

    public void OnFishingButtonClick()
    {
        // isCast, set by EndCasting, blocks a second cast.
        if (!player.isFishing && player.isBobberInRod && !isCast)
        {
            Casting();
        }
    }

    void Casting()
    {
        instance.gameMenu.SetFishingButtonText("Throw");
        player.bobberController.SetTextMesh(string.Empty);
        startFishingSlider.Casting();

    }

    public void EndCasting(bool isNiceCasting)
    {
        instance.gameMenu.SetFishingButtonText(string.Empty);
        isCast = true;
        // Kept for AddWeight, where a nice cast adds one weight step.
        this.isNiceCasting = isNiceCasting;
        player.StartFishing();
        // Invoke finds the method by its name string, so renaming SetFishPesk would silently stop
        // bites.
        Invoke("SetFishPesk", Random.Range(3f, 5f));

        ZeroSwipes();
    }

    /// <summary>
    /// Clears the three swipe checkpoints so the 66%, 33% and 10% prompts fire again for a new bite
    /// or after a restart.
    /// </summary>
    void ZeroSwipes()
    {
        firstSwipe = false;
        secondSwipe = false;
        endSwipe = false;
    }

    void SetFishPesk()
    {
        // In free fishing a cast where no fish is ends here instead of biting.
        if (isFreeFishing)
        {
            CheckIsCanFish();
            if (!player.GetIsHavePosibleFish())
            {
                return;
            }
        }

        // Saved so SetBobberAtStartPositionAgain can return the bobber here after a wrong swipe.
        startBobberPosition = player.bobberTransform.position;

        distanceToFish = (player.bobberTransform.position - player.transform.position).magnitude;
        // Both distances start equal, so the progress ratio starts at 1.
        curDistanceToFish = distanceToFish;

        isFishPeck = true;

        // Set through the property so the slider shows the starting value.
        tension = startTensionValue;
        gameMenu.tensionSliderGO.SetActive(true);

        ShakeBobber();

        gameMenu.ShowStrikeText();
    }

    void Update()
    {
        if (isFishPeck)
        {
            if (isFishingButtonDown)
            {
                gameMenu.RotateRotator(rotatorSpeedPlayer);
                tension += Time.deltaTime * tensionModifPlayer;

                AudioController.PlayReelAudio(1.2f);
            }
            else
            {
                gameMenu.RotateRotator(rotatorSpeedFish);
                tension += Time.deltaTime * tensionModifFish;

                AudioController.PlayReelAudio(0.6f);
            }

            //рыба уплывает или приплывает
            if (tension > minGoodTendion && tension < maxGoodTension)
            {
                gameMenu.SetTensionFillZoneColor(Color.green);

                // Inside the good zone the bobber approaches: with the defaults 10 × 0.3 = 3 units
                // per second, or 6 while the button is held.
                distanceChangedValue = changeDistanceModif * tensionModifPlayer * Time.deltaTime;

                if (isFishingButtonDown)
                {
                    distanceChangedValue *= 2;
                }
            }
            else
            {
                gameMenu.SetTensionFillZoneColor(Color.red);

                // tensionModifFish is negative, so with the defaults this is −2 per second:
                // curDistanceToFish grows and the bobber moves away.
                distanceChangedValue = changeDistanceModif * tensionModifFish * Time.deltaTime;
            }


            // While a prompt is shown the distance is frozen and the bobber only turns.
            if (!swipeShowNow)
            {
                curDistanceToFish -= distanceChangedValue;

                if (player.isFishing)
                {
                    player.bobberController.SetTextMesh(curDistanceToFish.ToString());
                }

                player.MoveBobber(distanceChangedValue);

                // Prompts fire at 66% and 33% of the start distance, then at 10%. Example:
                // distanceToFish 12 gives prompts at 7.92, 3.96 and 1.2. The 10% prompt waits
                // until both earlier flags are set, since the first condition takes priority.
                if ((curDistanceToFish / distanceToFish <= 0.66 && !firstSwipe)
                    || ((curDistanceToFish / distanceToFish <= 0.33) && !secondSwipe))
                {
                    if (!firstSwipe)
                    {
                        firstSwipe = true;
                    }
                    else if (!secondSwipe)
                    {
                        secondSwipe = true;
                    }

                    swipeShowNow = true;
                    gameMenu.ShowSwipe();
                }
                else if (curDistanceToFish / distanceToFish <= 0.1 && !endSwipe)
                {
                    if (!endSwipe)
                    {
                        endSwipe = true;
                    }

                    swipeShowNow = true;
                    gameMenu.ShowSwipe(true);
                }
            }
            else
            {
                player.TurnBobber();
            }
        }
    }

    public void OnFishingButtonDown()
    {
        isFishingButtonDown = true;
    }

    public void OnFishingButtonUp()
    {
        isFishingButtonDown = false;
    }

    void CheckIsCanFish()
    {
        // Popup 0 is the same one shown when a fish is above the player's maxFishLevel.
        if (!player.GetIsHavePosibleFish())
        {
            StopFishing(false);
            arrows.DeactiveSpawnArrow();

            Debug.Log("Stop");
            gameMenu.ShowPoppupInfo(0);
        }
    }

    public void StopFishing(bool result)
    {
        // Does nothing unless the player is fishing with the bobber out of the rod. Both outcomes
        // clear isFishPeck, which stops Update's reel loop.
        if (player.isFishing && !player.isBobberInRod)
        {
            gameMenu.tensionSliderGO.SetActive(false);
            player.LookCameraToFish();

            AudioController.PlayFishAudio();

            if (result)
            {
                GetFish();
            }
            else
            {
                AudioController.PlaySadAudio();
                gameMenu.ShowPoppupInfo(2);
            }

            isFishPeck = false;
            player.StopFishing();
        }
    }

    void GetFish()
    {
        int fishId = -1;

        if (!isFreeFishing)
        {
            float random = Random.value;

            float[,] chanceToFish = FishData.instance.chanceToFish;

            // Treats the table as having 8 rows, so Length / 8 is its column count; for example, 8
            // rows of 10 fish give 80 / 8 = 10 steps. Example draw: chances 0.5, 0.3, 0.2 and
            // random 0.65 gives 0.65 − 0.5 = 0.15 < 0.3, so fish 1.
            for (int i = 0; i < chanceToFish.Length / 8f; i++)
            {
                // Walks the cumulative chances for this level; a drawn value past the row's sum
                // (float rounding, or a value of 1) falls to the last fish with a chance.
                if (random < chanceToFish[curFishingLevel, i])
                {
                    fishId = i;
                    break;
                }
                else
                {
                    random -= chanceToFish[curFishingLevel, i];
                    if (chanceToFish[curFishingLevel, i] > 0)
                    {
                        fishId = i;
                    }
                }
            }
        }
        else
        {
            // In free fishing the fish comes from the player's possible fish instead of the level
            // table.
            fishId = player.GetRandomPosibleFishId();
        }

        Debug.Log("fishid " + fishId);

        //is posible this fish
        if (!CheckFishPossible(fishId))
        {
            return;
        }

        AudioController.PlayJoyAudio();
        gameMenu.ShowPoppupInfo(1);

        AddWeight(fishId);
        player.SetFish(fishId);
        player.SetActiveLongerLine(true);
    }

    bool CheckFishPossible(int id)
    {
        if (id > player.maxFishLevel)
        {
            gameMenu.ShowPoppupInfo(0);

            return false;
        }

        if (Random.value > FishData.instance.chanceToFishLines[Data.selectedLineId, id])
        {
            gameMenu.ShowPoppupInfo(3);

            return false;
        }
        if (Random.value > FishData.instance.chanceToFishHooks[Data.selectedHookId, id])
        {
            gameMenu.ShowPoppupInfo(4);

            return false;
        }

        return true;
    }

    Fish curFish;
    float curFishWeight;
    float curDeltaFishWeight;
    void AddWeight(int fishId)
    {
        curFish = FishData.instance.Fishes[fishId];

        // Weight is minWeight plus one step if the cast was nice, plus noise of ±0.1 × (fishId +
        // 1). Example: min 1, max 3, tryCounts 4 gives a step of 0.5; a nice cast of fish 2 gives
        // 1.5 ± 0.3.
        curDeltaFishWeight = (curFish.maxWeight - curFish.minWeight) / (slides.tryCounts);
        curFishWeight = curFish.minWeight + curDeltaFishWeight * (isNiceCasting ? 1 : 0) + Random.Range(-0.1f * (fishId + 1f), 0.1f * (fishId + 1f));

        SetFishInfo();

        if (isFreeFishing)
        {
            // Row 0 of either table is the player.
            playerTableFree.AddPlayerWeight(0, curFishWeight);
        }
        else
        {
            playerTableCompetition.AddPlayerWeight(0, curFishWeight);
        }
    }

    void SetFishInfo()
    {
        fishInfo.SetFishInfo(curFish.name, curFishWeight);
        fishInfo.ShowInfo(4);
    }

    void EndGame()
    {
        //определение места
        int place = 0;

        if (!isFreeFishing)
        {
            place = playerTableCompetition.GetCurrentPlayerPlace(0);
        }

        //приз за место
        gameMenu.PlaceText.text = place.ToString() + "/" + playerNames.Length;

        int reward = GetCurrentReward(place);
        gameMenu.RewardText.text = reward.ToString();
        Data.gold += reward;

        Data.SaveData();
        GMHZ_Show.Instance.ShowNow();
        gameMenu.ShowEndGameMenu();
    }

    int GetCurrentReward(int place)
    {
        int reward = 0;
        // Only places 1 to 3 keep this; any other place gets the fourth reward and no level
        // unlock.
        bool isFirstThreePlace = true;

        switch (place)
        {
            case 1:
                reward = defaultRewardsFromPlaces[0];
                break;
            case 2:
                reward = defaultRewardsFromPlaces[1];
                break;
            case 3:
                reward = defaultRewardsFromPlaces[2];
                break;
            default:
                isFirstThreePlace = false;
                reward = defaultRewardsFromPlaces[3];
                break;
        }

        if (isFirstThreePlace)
        {
            // The rate prompt appears only for level ids 0, 2 and 4.
            if (Data.selectedLevelId == 0 || Data.selectedLevelId == 2 || Data.selectedLevelId == 4)
            {
                AppAdvisory.VSRATE.RateUsManager.ShowRateUsMessage();
            }

            if (Data.maxLevel < Data.countLevels)
            {
                // Unlocks the level after the one just played; replaying an earlier one keeps the
                // levels opened since.
                Data.maxLevel = Mathf.Max(Data.maxLevel, Data.selectedLevelId + 1);
            }

            gameMenu.ActivateNextLevelButton();

            int levelId = Data.selectedLevelId;
            // Bonus by level id: 6–10 +50, 11–15 +70, 16–20 +90, 21–25 +120, 26–30 +150; other ids
            // get none.
            if (levelId > 5 && levelId < 11)
            {
                reward += 50;
            }
            else if (levelId > 10 && levelId < 16)
            {
                reward += 70;
            }
            else if (levelId > 15 && levelId < 21)
            {
                reward += 90;
            }
            else if (levelId > 20 && levelId < 26)
            {
                reward += 120;
            }
            else if (levelId > 25 && levelId < 31)
            {
                reward += 150;
            }
        }

        return reward;
    }
    
    public void ShakeBobber()
    {
        // Particles are emitted only while fishing; the shake itself always runs.
        if (player.isFishing)
        {
            player.bobberController.Emit();
        }

        player.ShakeBobber();
    }

    public void SetBobberAtStartPositionAgain()
    {
        // Called after a wrong swipe. The bobber goes back 0.1 above its bite position, and the
        // distance is re-measured so the ratio returns to 1 and the reel progress restarts.
        player.bobberTransform.position = startBobberPosition + Vector3.up * 0.1f;

        distanceToFish = (player.bobberTransform.position - player.transform.position).magnitude;
        curDistanceToFish = distanceToFish;

        ZeroSwipes();
    }
}
