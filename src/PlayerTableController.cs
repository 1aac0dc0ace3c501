/*
 * Keeps a leaderboard of rows, each with a name text and a weight text. Weights add up per player,
 * show truncated, and after every addition every row is reordered among its siblings by its place.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTableController : MonoBehaviour {

    private int[] idsM = {0, 1, 2, 3, 4};

    public GameObject[] playerRows;
    [HideInInspector]
    public Text[] playerNameTexts;
    [HideInInspector]
    public Text[] playerFishWeightTexts;

    private float[] weights;
    private float tempFloat;
    private int tempInt;
    private int[] placeM;

    private void Awake()
    {
        playerNameTexts = new Text[playerRows.Length];
        playerFishWeightTexts = new Text[playerRows.Length];
        weights = new float[playerRows.Length];

        for (int i = 0; i < playerRows.Length; i++)
        {
            playerNameTexts[i] = playerRows[i].GetComponentInChildren<Text>();
            // Each row needs at least two Text children: the first is the name, the second the
            // weight.
            playerFishWeightTexts[i] = playerRows[i].GetComponentsInChildren<Text>()[1];
            playerFishWeightTexts[i].text = "0";
            weights[i] = 0;
        }

    }

    public void SetNames(string[] names)
    {
        // names must have at least one entry per row; row 0 is shown in red.
        for (int i = 0; i < playerNameTexts.Length; i++)
        {
            playerNameTexts[i].text = names[i];
            if(i==0)
                playerNameTexts[i].color = Color.red;
        }
    }

    public void AddPlayerWeight(int playerId, float weight)
    {
        weights[playerId] += weight;

        string ss = weights[playerId].ToString();

        // Strings over five characters keep their first four, e.g. 12.3456 shows as 12.3.
        if (ss.Length > 5)
        {
            ss = ss.Substring(0, 4);
        }

        playerFishWeightTexts[playerId].text = ss;
        SetHierarhy();

    }

    public int GetCurrentPlayerPlace(int id)
    {
        // Place is 1 plus the count of strictly heavier players, so ties share a place, e.g.
        // weights {5, 3, 5} give places 1, 3, 1.
        int place = 1;
        for (int i = 0; i < weights.Length; i++)
        {
            if (i != id)
            {
                if (weights[id] < weights[i])
                    place++;
            }
        }
        return place;
    }

    private void SetHierarhy()
    {
        placeM = new int[weights.Length];
        for (int i = 0; i < placeM.Length; i++)
        {
            placeM[i] = GetCurrentPlayerPlace(i)-1;
        }
        for (int i = 0; i < placeM.Length; i++)
        {

            // Place minus one is used as the row's sibling index, so the heaviest row moves to the
            // top.
            playerRows[i].transform.SetSiblingIndex(placeM[i]);

        }
    }
}
