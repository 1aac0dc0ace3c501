/*
 * Writes each fish's maximum weight once at Start, and on each SetChances writes catch chances as
 * percentages. For example, 0.25 becomes "25%".
 */
using UnityEngine;
using UnityEngine.UI;

public class TableStatistic : MonoBehaviour
{
    public Text[] ChancesText;
    public Text[] WeightsText;

    void Start()
    {
        for(int i = 0; i < WeightsText.Length; i++)
        {
            WeightsText[i].text = FishData.instance.Fishes[i].maxWeight + " lbs";
        }
    }

    public void SetChances(float[] chances)
    {
        // The loop is bounded by WeightsText, so ChancesText and chances need at least that many
        // entries.
        for (int i = 0; i < WeightsText.Length; i++)
        {
            ChancesText[i].text = (chances[i]*100).ToString() + "%";
        }
    }
}
