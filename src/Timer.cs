using UnityEngine;

/// <summary>
/// Measures game time; a new Timer() has zero duration and is already ended.
/// </summary>
public class Timer
{
    public float duration;
    private float start;

    public Timer(float duration = 0, float startPercent = 0)
    {
        this.duration = duration;
        start = Now - startPercent * duration;
    }

    protected virtual float Now
    {
        get { return Time.time; }
    }

    public bool IsEnded()
    {
        return Now >= start + duration;
    }

    public float GetCompletePercent()
    {
        return duration <= 0 ? 1 : Mathf.Clamp01((Now - start) / duration);
    }

    public float Left()
    {
        return Mathf.Max(0, start + duration - Now);
    }

    public string LeftString()
    {
        int s = Mathf.CeilToInt(Left());
        return string.Format("{0}:{1:00}", s / 60, s % 60);
    }

    /// <summary>
    /// The rest runs factor times faster; the complete percent does not jump.
    /// </summary>
    public void Speedup(float factor)
    {
        start = Now - (Now - start) / factor;
        duration /= factor;
    }
}
