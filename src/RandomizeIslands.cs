/*
 * Each listed island is shown with probability chance and turned to a random yaw, once on Awake.
 */
using UnityEngine;

public class RandomizeIslands : MonoBehaviour {
    public Transform[] islands;
    public float chance = 0.5f;

    private void Awake()
    {

        for (int i = 0; i < islands.Length; i++)
        {
            islands[i].gameObject.SetActive(Random.value <= chance ? true : false);
            Vector3 t = islands[i].eulerAngles;
            t.y = Random.Range(0f, 360f);
            islands[i].eulerAngles = t;
        }
    }
}
