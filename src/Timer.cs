/*
 * Counts startTime down one second at a time after StartTimer, shows the remaining time as
 * minutes:seconds in a UI text, then invokes TimeEnd at zero.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public Text timerText;

    public int startTime = 180;
    public Action TimeEnd;

    private int _minutes;
    private string _min = string.Empty;
    private string _sec= string.Empty;
    private void Awake()
    {
        // An empty handler keeps TimeEnd non-null, so the call after the loop works with no
        // subscribers.
        TimeEnd += () => { };
    }

    public void StartTimer()
    {
        StartCoroutine(TimerTick());
    }

    IEnumerator TimerTick()
    {
        var time = new WaitForSeconds(1f);
        while (startTime > 0)
        {
            SetTimeText();
            yield return time;
            // The text is set before the decrement, so 0:00 is never shown, and startTime itself
            // is used up.
            startTime--;
        }
        TimeEnd();
    }

    private void SetTimeText()
    {
        _minutes = startTime / 60;
        _min = _minutes.ToString();
        _sec = (startTime % 60).ToString();
        // For example, 65 shows as 1:05.
        if (_sec.Length < 2) _sec = "0" + _sec;
        timerText.text = _min+":"+_sec;
    }

    public void DeactivateTimer()
    {
        timerText.gameObject.SetActive(false);
    }
}
