using UnityEngine;

/// <summary>
/// Sits on a bobber: the distance text over it, a splash where it lands or is shaken, and ripples
/// where it moves.
/// </summary>
public class BobbersController : MonoBehaviour
{
    public TextMesh distanceText;
    public ParticleSystem splash;
    public ParticleSystem ripples;
    public int splashCount = 20;

    /// <summary>
    /// True until the bobber first touches the water; PlayerController.DestroyJoint sets it back.
    /// </summary>
    [HideInInspector]
    public bool isCanEmit = true;

    public void SetTextMesh(string s)
    {
        distanceText.text = s;
    }

    public void Emit()
    {
        Emit(transform.position);
    }

    public void Emit(Vector3 position)
    {
        splash.transform.position = position;
        splash.Emit(splashCount);
    }

    public void EmitMove(Vector3 position)
    {
        ripples.transform.position = position;
        ripples.Emit(1);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the first touch of the water splashes.
        if (isCanEmit && other.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            isCanEmit = false;
            Emit();
        }
    }
}
