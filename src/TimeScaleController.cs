/*
 * Keeps one static instance and a pending time scale. SetTempTimeScale only stores it,
 * ApplyTempTimeScale makes it live and shows the slow-motion effect below 1, and SetPause switches
 * between 0 and it.
 */
using UnityEngine;

public class TimeScaleController : MonoBehaviour {
    public static TimeScaleController instance;

    public float curtentTimeScale = 1f;
    private float tempTimeScale;

    public GameObject slowMotionScreenEffectGO;

    private void Awake()
    {
        // Only the first instance is kept as the static one.
        if (instance == null)
        {
            instance = this;
        }
        tempTimeScale = curtentTimeScale;
    }

    public void SetPause(bool isSet)
    {
        Time.timeScale = isSet ? 0 : tempTimeScale;
        curtentTimeScale = isSet ? 0 : tempTimeScale;
    }

    public void SetTempTimeScale(float f)
    {
        tempTimeScale = f;
    }

    public void ApplyTempTimeScale()
    {
        slowMotionScreenEffectGO.SetActive(tempTimeScale < 1);
        Time.timeScale = tempTimeScale;
    }
}
