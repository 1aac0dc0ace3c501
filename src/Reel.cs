/*
 * A reel shop item, built from a level, a price, an owned flag and an optional name.
 */
using UnityEngine;

[System.Serializable]
public class Reel : IItem
{
    public Reel(int level, int cost, bool bought, string name = "")
    {
        this.level = level;
        this.cost = cost;
        this.bought = bought;
		this.name = name;
	}
}
