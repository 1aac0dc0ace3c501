using System.Collections;
using UnityEngine;

/// <summary>
/// The competitors of a mission: every row of the table but the player's catches fish at random
/// intervals.
/// </summary>
public class BotController : MonoBehaviour
{
    [HideInInspector]
    public PlayerTableController playerTable;
    [HideInInspector]
    public int curLevel;
    [HideInInspector]
    public int countLevels;

    public float minCatchTime = 10f;
    public float maxCatchTime = 25f;

    public void StartBots()
    {
        // Row 0 is the player.
        for (int i = 1; i < playerTable.playerRows.Length; i++)
        {
            StartCoroutine(Fishing(i));
        }
    }

    private IEnumerator Fishing(int botId)
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minCatchTime, maxCatchTime));
            playerTable.AddPlayerWeight(botId, GetCatchWeight());
        }
    }

    private float GetCatchWeight()
    {
        // The later the mission, the bigger the fish the bots land: only the first fish on the
        // first mission, up to the biggest on the last one.
        Fish[] fishes = FishData.instance.Fishes;
        int maxFishId = Mathf.FloorToInt((fishes.Length - 1) * (curLevel + 1f) / countLevels);
        Fish fish = fishes[Random.Range(0, maxFishId + 1)];
        return Random.Range(fish.minWeight, fish.maxWeight);
    }
}
