using UnityEngine;

/// <summary>
/// Persistent singleton with the fish table; a fish's id is its index in Fishes, fishesPrefabs and
/// the columns of the chance tables.
/// </summary>
public class FishData : MonoBehaviour
{
    public static FishData instance;

    public enum FishFlag { Perch, Roach, Bream, Carp, Zander, Pike, Catfish, Salmon, Sturgeon, Tuna }

    public Fish[] Fishes =
    {
        new Fish("Perch", 0.5f, 2f),
        new Fish("Roach", 1f, 3f),
        new Fish("Bream", 2f, 6f),
        new Fish("Carp", 4f, 12f),
        new Fish("Zander", 6f, 16f),
        new Fish("Pike", 8f, 24f),
        new Fish("Catfish", 12f, 40f),
        new Fish("Salmon", 15f, 50f),
        new Fish("Sturgeon", 25f, 90f),
        new Fish("Tuna", 60f, 200f)
    };

    public GameObject[] fishesPrefabs;

    // One row a rod level: the chance of each fish on a bite. Every row sums to 1, and rod level r
    // lands fish up to id r + 2, so the cells past it are zero.
    public float[,] chanceToFish =
    {
        { 0.55f, 0.25f, 0.2f, 0, 0, 0, 0, 0, 0, 0 },
        { 0.4f, 0.25f, 0.25f, 0.1f, 0, 0, 0, 0, 0, 0 },
        { 0.35f, 0.25f, 0.2f, 0.1f, 0.1f, 0, 0, 0, 0, 0 },
        { 0.25f, 0.2f, 0.2f, 0.14f, 0.11f, 0.1f, 0, 0, 0, 0 },
        { 0.2f, 0.2f, 0.16f, 0.14f, 0.1f, 0.1f, 0.1f, 0, 0, 0 },
        { 0.16f, 0.16f, 0.14f, 0.14f, 0.1f, 0.1f, 0.1f, 0.1f, 0, 0 },
        { 0.12f, 0.12f, 0.11f, 0.11f, 0.11f, 0.11f, 0.11f, 0.11f, 0.1f, 0 },
        { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f }
    };

    // One row a line: the chance that it holds each fish.
    public float[,] chanceToFishLines =
    {
        { 1, 1, 0.9f, 0.7f, 0.5f, 0.35f, 0.2f, 0.1f, 0.05f, 0.02f },
        { 1, 1, 1, 0.9f, 0.75f, 0.58f, 0.4f, 0.25f, 0.16f, 0.08f },
        { 1, 1, 1, 1, 0.9f, 0.8f, 0.65f, 0.5f, 0.35f, 0.2f },
        { 1, 1, 1, 1, 1, 0.95f, 0.85f, 0.75f, 0.62f, 0.45f }
    };

    // One row a hook: the chance that it holds each fish.
    public float[,] chanceToFishHooks =
    {
        { 1, 0.95f, 0.85f, 0.7f, 0.55f, 0.4f, 0.25f, 0.16f, 0.08f, 0.04f },
        { 1, 1, 0.95f, 0.85f, 0.7f, 0.55f, 0.4f, 0.32f, 0.2f, 0.1f },
        { 1, 1, 1, 0.95f, 0.85f, 0.75f, 0.62f, 0.45f, 0.35f, 0.25f },
        { 1, 1, 1, 1, 0.95f, 0.9f, 0.8f, 0.7f, 0.62f, 0.5f }
    };

    void Awake()
    {
        // Kept across scenes like PlayerData; a copy in a reloaded scene is destroyed.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
