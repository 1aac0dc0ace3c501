/*
 * At Start, keeps each listed object with probability random and deactivates the rest.
 */
using UnityEngine;

public class RandomHorseActivate : MonoBehaviour
{
    public GameObject[] Objects;
    public float random;

    void Start()
    {
        foreach(GameObject g in Objects)
        {
            if(Random.value > random)
            {
                g.SetActive(false);
			}
        }
    }
}
