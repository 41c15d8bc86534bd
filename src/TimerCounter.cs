/*
 * Runs a level timer each frame, counting down from a reference time by default or up to it, and
 * calls an end callback once when the limit is reached. Init sets the limit and the callback,
 * StartTimer makes it run and SetPause holds it; OnTimeChange, if set, gets the clamped time every
 * running frame.
 */
using UnityEngine;

public class TimerCounter : MonoBehaviour
{
    [Header("Settings")]
    TimerType timerType = TimerType.decres;
    bool timePause = true;
    /// <summary>
    /// Starts true, so the timer stays idle until StartTimer; Init does not clear it.
    /// </summary>
    bool timeOver = true;
    float referenceTime;
    float _currentTime;
    float multiplier = 1;

    public delegate void SendTime(float time);
    public SendTime OnTimeChange;
    public Callback OnTimerEnd;

    /// <summary>
    /// Raw time clamped to 0..referenceTime, since Update can step past a limit by one frame.
    /// </summary>
    public float currentTime
    {
        get
        {
            return Mathf.Clamp(_currentTime, 0, referenceTime);
        }
    }

    /// <summary>
    /// Elapsed time in either mode: counting down from 100 with 30 left, this is 70.
    /// </summary>
    public float currentPlayerTime
    {
        get
        {
            float time = 0;
            switch (timerType)
            {
                case TimerType.decres:
                    time = referenceTime - Mathf.Clamp(_currentTime, 0, referenceTime);
                    break;
                case TimerType.incres:
                    time = Mathf.Clamp(_currentTime, 0, referenceTime);
                    break;
                default:
                    break;
            }
            return Mathf.Clamp(time, 0, referenceTime);
        }
    }

    public float currentPlayerTimeInPercent
    {
        get
        {
            return ((currentPlayerTime / referenceTime) * 100);
        }
    }

    private void Update()
    {
        if (timePause == false && timeOver == false)
        {
            switch (timerType)
            {
                case TimerType.decres:
                    // The limit is checked before the step, so the callback fires on the frame
                    // after the limit is reached and the value moves one more step past it.
                    // OnTimerEnd must be set by Init before the timer runs.
                    if (_currentTime <= 0)
                    {
                        timeOver = true;
                        OnTimerEnd();
                    }
                    _currentTime -= Time.deltaTime * multiplier;
                    break;
                case TimerType.incres:
                    if (_currentTime >= referenceTime)
                    {
                        timeOver = true;
                        OnTimerEnd();
                    }
                    _currentTime += Time.deltaTime * multiplier;
                    break;
                default:
                    break;
            }

            if (OnTimeChange != null)
            {
                OnTimeChange(currentTime);
            }
        }
    }

    public void Init(float seconds, Callback OnTimerEnd)
    {
        referenceTime = seconds;
        this.OnTimerEnd = OnTimerEnd;
        switch (timerType)
        {
            case TimerType.decres:
                _currentTime = seconds;
                break;
            case TimerType.incres:
                _currentTime = 0;
                break;
            default:
                break;
        }
    }

    public void StartTimer()
    {
        SetPause(false);
        timeOver = false;
    }

    public void SetPause(bool isPause)
    {
        timePause = isPause;
    }
}
