/*
 * Drives the in-game UI: the pause and end screens, the free or competition table, timed popups,
 * the tension slider, the rotator and the swipe prompts. Popups are entries of poppupTextGOs
 * chosen by index and hidden by a coroutine after 2.5 s or a given duration. ShowSwipe and
 * StopShowSwipe share GameController.instance.swipeShowNow: while it is set, a coroutine emits
 * bobber particles, and clearing it resumes reeling. Scene changes go through a scene named
 * "loading", with the target name stored in PlayerData.
 */
using AppAdvisory.VSRATE;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMenuController : MonoBehaviour
{
    public GameObject GameUI;
    public GameObject PauseUI;
    public GameObject EndGameUI;

    public GameObject TutorialUI;
    private bool isPause;

    PlayerData Data;

    public Text PlaceText;
    public Text RewardText;

    public GameObject NextLevelButtonGO;

    public GameObject[] DeactiveOnEndGameObjects;
    public GameObject PlayerTableForCompetition;
    public GameObject PlayerTableForFreeFishing;

    public GameObject[] poppupTextGOs;

    public RectTransform rotator;
    public Slider tensionSlider;

    [HideInInspector]
    public GameObject tensionSliderGO;

    public Text fishingButtonText;

    public Swipes swipes;
    public Image tensionFillZoneImage;
    GameObject jokeyGO;

    Transform Cam3Transform;

    void Awake()
    {
        // Cached and hidden in Awake, before GameController's Start or a bite uses
        // tensionSliderGO.
        tensionSliderGO = tensionSlider.gameObject;
        tensionSliderGO.SetActive(false);
    }

    void Start()
    {
        Data = PlayerData.instance;
    }

    public void SetActiveFreeInterface(bool isActive)
    {
        PlayerTableForCompetition.SetActive(!isActive);

        PlayerTableForFreeFishing.SetActive(isActive);
    }

    public void OnPauseButtonClick()
    {
        isPause = !isPause;
        PauseUI.SetActive(isPause);
        TimeScaleController.instance.SetPause(isPause);
    }

    public void LoadScene(string s)
    {
        // Time scale is reset to 1 and the pause cleared first, since the end screen leaves the
        // game paused.
        TimeScaleController.instance.SetTempTimeScale(1);
        TimeScaleController.instance.ApplyTempTimeScale();
        TimeScaleController.instance.SetPause(false);
        Data.loadSceneName = s;

        SceneManager.LoadScene("loading");
    }

    public void ShowEndGameMenu()
    {
        DeactiveObjects();
        isPause = true;
        TimeScaleController.instance.SetPause(true);

        EndGameUI.SetActive(true);
        AudioController.StopAllAudios();
    }

    public void OnNextLevelButtonClick()
    {
        // The button is shown only while selectedLevelId < countLevels − 1, so the incremented id
        // stays in range.
        Data.selectedLevelId++;
        Data.SaveData();

        LoadScene("game");
    }

    public void ActivateNextLevelButton()
    {
        if (Data.selectedLevelId < Data.countLevels - 1)
        {
            NextLevelButtonGO.SetActive(true);
        }
    }

    public void DeactiveObjects()
    {
        for (int i = 0; i < DeactiveOnEndGameObjects.Length; i++)
        {
            DeactiveOnEndGameObjects[i].SetActive(false);
        }
    }

    public void ShowPoppupInfo(int idOfPoppup)
    {
        poppupTextGOs[idOfPoppup].SetActive(true);
        StartCoroutine(DeactivePoppupInfo(idOfPoppup));
    }

    public void ShowPoppupInfo(int idOfPoppup, float duration)
    {
        poppupTextGOs[idOfPoppup].SetActive(true);
        StartCoroutine(DeactivePoppupInfo(idOfPoppup, duration));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so popups stay visible while the game is paused.
    /// </summary>
    IEnumerator DeactivePoppupInfo(int id, float t = 2.5f)
    {
        WaitForSeconds time = new WaitForSeconds(t);
        yield return time;

        poppupTextGOs[id].SetActive(false);
    }

    Vector3 tempV3;

    public void RotateRotator(float modif)
    {
        tempV3 = rotator.eulerAngles;
        tempV3.z += Time.deltaTime * modif;
        tempV3.z = ClampAngle(tempV3.z);
        rotator.eulerAngles = tempV3;
    }
    /// <summary>
    /// Wraps once by 360: 370 becomes 10 and −365 becomes −5. One step is enough for per-frame
    /// rotation amounts.
    /// </summary>
    float ClampAngle(float a)
    {
        if (a > 360)
        {
            return (a - 360);
        }
        else if (a < -360)
        {
            return (a + 360);
        }
        else
        {
            return a;
        }
    }
    public void SetTension(float tension)
    {
        tensionSlider.value = tension;
    }

    public void ShowStrikeText()
    {
        ShowPoppupInfo(5, 1);
    }

    public void SetFishingButtonText(string s)
    {
        fishingButtonText.text = s;
    }

    public void ShowPerfectThrowText()
    {
        ShowPoppupInfo(6, 1);
    }

    public void ShowExcellentSwipeText()
    {
        ShowPoppupInfo(7, 1);
    }

    public void ShowWrongSwipeText()
    {
        ShowPoppupInfo(8, 1);
    }

    [HideInInspector]
    public int swipeTurn;
    public void ShowSwipe(bool isNeedUpSwipe = false)
    {
        // Side prompts pick left or right at random and record it in swipeTurn as −1 or 1; the
        // final up prompt leaves swipeTurn unchanged.
        if (!isNeedUpSwipe)
        {
            if (Random.value > 0.5f)
            {
                swipeTurn = -1;
                swipes.ShowLeftSwipe();
            }
            else
            {
                swipeTurn = 1;
                swipes.ShowRightSwipe();
            }
        }
        else
        {
            swipes.ShowUpSwipe();
        }

        StartCoroutine(ShakeBobber());
    }

    IEnumerator ShakeBobber()
    {
        WaitForSeconds time = new WaitForSeconds(0.4f);

        // Emits every 0.4 s and ends on the first check after swipeShowNow is cleared.
        while (GameController.instance.swipeShowNow)
        {
            GameController.instance.player.bobberController.Emit(GameController.instance.player.bobberTransform.position);
            yield return time;
        }
    }

    public void StopShowSwipe(bool isRightSwipe)
    {
        // Ignored unless a prompt is showing. A wrong swipe restarts the reel from the bite
        // position; a right swipe shows praise, except on the final up prompt.
        if (GameController.instance.swipeShowNow)
        {
            GameController.instance.swipeShowNow = false;
            if (!isRightSwipe)
            {
                ShowWrongSwipeText();
                GameController.instance.SetBobberAtStartPositionAgain();
            }
            else if (!GameController.instance.endSwipe)
            {
                ShowExcellentSwipeText();
            }
        }
    }

    public void SetTensionFillZoneColor(Color color)
    {
        tensionFillZoneImage.color = color;
    }
}
