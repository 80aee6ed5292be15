// Stand-in for the Unify-wiki CameraFade script: inert presentation, nothing drawn; onFinish runs after delay + duration game seconds.
using System;
using System.Collections;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	private static CameraFade instance;

	// A new fade replaces a running one.
	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFinish)
	{
		if (instance == null)
		{
			var carrier = new GameObject("CameraFade");
			DontDestroyOnLoad(carrier);
			instance = carrier.AddComponent<CameraFade>();
		}
		instance.StopAllCoroutines();
		instance.StartCoroutine(Fade(delay + duration, onFinish));
	}

	private static IEnumerator Fade(float seconds, Action onFinish)
	{
		yield return new WaitForSeconds(seconds);
		if (onFinish != null)
			onFinish();
	}
}
