using UnityEngine;

/// <summary>
/// One kind of fish; weights are in pounds.
/// </summary>
[System.Serializable]
public class Fish
{
    public string name;
    public float minWeight, maxWeight;

    public Fish(string name, float minWeight, float maxWeight)
    {
        this.name = name;
        this.minWeight = minWeight;
        this.maxWeight = maxWeight;
    }
}
