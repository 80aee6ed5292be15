/*
 * On Awake, destroys its own GameObject unless the current platform is absent from NotForPlatform
 * and the detected quality lies between MinQuality and MaxQuality, with both ends included.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlatformFilter : MonoBehaviour
{
	public List<BuildTargetGroupDaldeRio> NotForPlatform;
	public Quality MinQuality;
	public Quality MaxQuality = Quality.Fantastic;
	private void Awake()
	{
		var quality = QualityDetection.GetQualityLevel();
		// The object is destroyed when either the platform check or the quality check fails.
		if (!FitPlatform(GlobalSetup.Platform) || !FitQuality(quality))
		{
			Destroy(gameObject);
		}
	}

	public bool FitPlatform(BuildTargetGroupDaldeRio platform)
	{
		// An empty list lets every platform through.
		return NotForPlatform.All(x=>platform != x);
	}

	public bool FitPlatformAndQuality(BuildTargetGroupDaldeRio platform)
	{
		return NotForPlatform.All(x => platform != x);
	}

	public bool FitQuality(Quality current)
	{
		// If MinQuality is set above MaxQuality, no quality passes.
		return current >= MinQuality && current <= MaxQuality;
	}

	public bool FitMaxAllowedQuality(Quality maxQuality)
	{
		return MinQuality <= maxQuality;
	}
}
