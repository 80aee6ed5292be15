/*
 * Shows an uncapped frame-rate readout with an exit button on an otherwise empty scene.
 */
using UnityEngine;

public class Empty2Scenario : MonoBehaviour
{
	FPS fps;
	public GUISkin DefaultSkin;
	
	void Awake()
	{
		fps = GetComponent<FPS>();
		// Turning off vSync and targeting 1000 fps lets the readout measure more than the display
		// rate.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 1000;
	}
	
	void OnGUI()
	{
		GUI.skin = DefaultSkin;
		GUILayout.BeginVertical();
		GUILayout.Label(string.Format("FPS: {0}", fps.stringFPS));
		if (GUILayout.Button("Exit"))
			Application.Quit();
		GUILayout.EndVertical();
	}
}
