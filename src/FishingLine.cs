using UnityEngine;

/// <summary>
/// Fishing line gear entry; level, cost, bought and name come from IItem.
/// </summary>
[System.Serializable]
public class FishingLine : IItem
{
    public FishingLine(int level, int cost, bool bought, string name = "")
    {
        this.level = level;
        this.cost = cost;
        this.bought = bought;
        this.name = name;
    }
}
