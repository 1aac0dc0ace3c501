/*
 * Shows one of three swipe hints (0 left, 1 right, 2 up) and records it as the expected turn. A
 * hint hides after 2.5 s, and then reports a miss if it is still the expected one. CheckSwipe
 * compares a player's swipe with the expected turn and reports success or failure; on success it
 * may end fishing.
 */
using System.Collections;
using UnityEngine;

public class Swipes : MonoBehaviour {

    public GameObject[] swipes;

    [HideInInspector]
    public int swipeTurn = -1;
    private int countShownSwipes = 0;
    private float standardDuration = 2.5f;


    private void Start()
    {
        for (int i = 0; i < swipes.Length; i++)
        {
            swipes[i].SetActive(false);
        }
    }

    private void ShowSwipe(int id)
    {
        swipeTurn = id;
        swipes[id].SetActive(true);
        countShownSwipes += 1;
        StartCoroutine(HideSwipe(id, standardDuration, countShownSwipes));
    }

    /// <summary>
    /// The captured show count is compared with the current one, so only the most recent hint hides
    /// itself; timers from earlier shows do nothing.
    /// </summary>
    private IEnumerator HideSwipe(int id, float t, int countShownSwipes)
    {
        WaitForSeconds time = new WaitForSeconds(t);
        yield return time;
        if (countShownSwipes == this.countShownSwipes)
        {
            swipes[id].SetActive(false);
            if (swipeTurn == id)
                GameController.instance.gameMenu.StopShowSwipe(false);
        }
    }

    public void ShowLeftSwipe()
    {
        ShowSwipe(0);
    }

    public void ShowRightSwipe()
    {
        ShowSwipe(1);
    }

    public void ShowUpSwipe()
    {
        ShowSwipe(2);
    }

    public void CheckSwipe(int id)
    {
        if (GameController.instance.swipeShowNow)
        {
            swipes[swipeTurn].SetActive(false);
            // A match reports success and, when endSwipe is set, ends fishing with true; a
            // mismatch reports failure.
            if (id == swipeTurn)
            {
                GameController.instance.gameMenu.StopShowSwipe(true);
                if(GameController.instance.endSwipe)
                    GameController.instance.StopFishing(true);
            }
            else
            {
                GameController.instance.gameMenu.StopShowSwipe(false);
            }
        }
    }


}
