using UnityEngine;

/// <summary>
/// Polled interval timer on Time.time: IsReady is true once each time the interval has passed.
/// </summary>
public class TimerElapsed
{
    protected float interval;
    protected float nextTime;

    public TimerElapsed(float seconds)
    {
        interval = seconds;
        nextTime = Time.time + interval;
    }

    /// <summary>
    /// Restarts counting now; a positive value also becomes the new interval, 0 keeps the old one.
    /// </summary>
    public void Reset(float seconds)
    {
        if (0f < seconds)
        {
            interval = seconds;
        }
        nextTime = Time.time + interval;
    }

    public bool IsReady()
    {
        if (Time.time >= nextTime)
        {
            nextTime = Time.time + interval;
            return true;
        }
        return false;
    }
}
