using UnityEngine;

/// <summary>
/// Turns the player around Y with a horizontal mouse drag while control is active, which moves
/// where the camera aims at the water.
/// </summary>
public class FPSController : MonoBehaviour
{
    // Degrees of turn per pixel of drag.
    public float sensitivity = 0.2f;
    private bool isActiveControl = true;
    private float lastMouseX;

    public void SetActiveControl(bool isActive)
    {
        isActiveControl = isActive;
    }

    void Update()
    {
        if (!isActiveControl)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            lastMouseX = Input.mousePosition.x;
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 angles = transform.eulerAngles;
            angles.y += (Input.mousePosition.x - lastMouseX) * sensitivity;
            transform.eulerAngles = angles;
            lastMouseX = Input.mousePosition.x;
        }
    }
}
