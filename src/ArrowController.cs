/*
 * Holds one arrow object and hides it on DeactiveSpawnArrow.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public GameObject spawnArrow;

    public void DeactiveSpawnArrow()
    {
        spawnArrow.SetActive(false);
    }
}
