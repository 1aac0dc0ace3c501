/*
 * Switches between two groups of objects: each Change call shows one group and hides the other,
 * starting with NormalObjs shown.
 */
using UnityEngine;

public class ChangeVision : MonoBehaviour
{
	public GameObject[] NormalObjs;
	public GameObject[] OldObjs;
	private bool isNormal = true;

	public void Change()
	{
		for (int i = 0; i < NormalObjs.Length; i++)
		{
			NormalObjs[i].SetActive(isNormal);
		}
		for (int i = 0; i < OldObjs.Length; i++)
		{
			OldObjs[i].SetActive(!isNormal);
		}
		isNormal = !isNormal;
	}
}
