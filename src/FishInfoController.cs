using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel with the caught fish's name and weight.
/// </summary>
public class FishInfoController : MonoBehaviour
{
    public GameObject infoPanel;
    public Text fishNameText;
    public Text fishWeightText;
    private int countShownInfos = 0;

    public void SetFishInfo(string name, float weight)
    {
        fishNameText.text = name;
        fishWeightText.text = weight.ToString("0.00") + " lbs";
    }

    public void ShowInfo(float seconds)
    {
        infoPanel.SetActive(true);
        countShownInfos += 1;
        StartCoroutine(HideInfo(seconds, countShownInfos));
    }

    private IEnumerator HideInfo(float seconds, int countShownInfos)
    {
        yield return new WaitForSeconds(seconds);
        // A newer catch keeps the panel up for its own time.
        if (countShownInfos == this.countShownInfos)
        {
            infoPanel.SetActive(false);
        }
    }
}
