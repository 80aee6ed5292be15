using UnityEngine;

/// <summary>
/// A Timer on the real clock, so it keeps running while Time.timeScale is 0.
/// </summary>
public class RealTimer : Timer
{
    public RealTimer(float duration) : base(duration)
    {
    }

    protected override float Now
    {
        get { return Time.realtimeSinceStartup; }
    }
}
