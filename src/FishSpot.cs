using UnityEngine;

/// <summary>
/// Marks a Water-layer collider as a place where fishId can be caught in free fishing; a cast
/// aimed at it adds that fish to the player's possible fish.
/// </summary>
public class FishSpot : MonoBehaviour
{
    public int fishId;
}
