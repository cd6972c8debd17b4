using UnityEngine;

/// <summary>
/// Rate limiter: IsReady is true at most updatesPerSecond times a second.
/// </summary>
public class TimerRegulator
{
    protected float updatePeriod;
    protected float nextUpdateTime;

    public TimerRegulator(float updatesPerSecond)
    {
        updatePeriod = (0f < updatesPerSecond) ? 1f / updatesPerSecond : 0f;
        Reset();
    }

    public void Reset()
    {
        nextUpdateTime = Time.time;
    }

    public bool IsReady()
    {
        if (Time.time >= nextUpdateTime)
        {
            nextUpdateTime = Time.time + updatePeriod;
            return true;
        }
        return false;
    }
}
