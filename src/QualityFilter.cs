using UnityEngine;

/// <summary>
/// Destroys its game object if the current quality level is outside the allowed range
/// </summary>
public class QualityFilter : MonoBehaviour
{
    /// <summary>
    /// Both bounds are inclusive. By default the minimum is the lowest enum value and the maximum
    /// is Fantastic.
    /// </summary>
    public Quality MinQuality;
    public Quality MaxQuality = Quality.Fantastic;

    /// <summary>
    /// Runs on Awake so objects outside the range are removed before Start on any component.
    /// </summary>
    private void Awake()
    {
        CheckFilter();
    }

    public void CheckFilter()
    {
        var current = QualityDetection.GetQualityLevel();
        if (!FitQuality(current))
        {
            // Destroys the whole game object, not only this component.
            Destroy(gameObject);
        }
    }

    public bool FitQuality(Quality current)
    {
        return current >= MinQuality && current <= MaxQuality;
    }

    /// <summary>
    /// We must create this prefabs anyway, even if not fit to quality, because there are references.
    /// </summary>
    public bool FitMaxAllowedQuality(Quality maxQuality)
    {
        return MinQuality <= maxQuality;
    }
}
