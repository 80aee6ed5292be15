// Stand-in for cInput 2's cGUI key-binding screen: lists the bindings while shown; clicking one rebinds its primary key to the next key pressed; Close hides it.
using System;
using System.Linq;
using UnityEngine;

public static class cGUI
{
	public static GUISkin cSkin;
	public static bool showingInputGUI;
	private static Window window;

	public static void ToggleGUI()
	{
		showingInputGUI = !showingInputGUI;
		if (window == null)
		{
			GameObject go = new GameObject("cGUI");
			UnityEngine.Object.DontDestroyOnLoad(go);
			window = go.AddComponent<Window>();
		}
	}

	private class Window : MonoBehaviour
	{
		private string waiting;

		private void Update()
		{
			KeyCode key = ((KeyCode[])Enum.GetValues(typeof(KeyCode))).FirstOrDefault(k => k != KeyCode.None && Input.GetKeyDown(k));
			if (showingInputGUI && waiting != null && key != KeyCode.None)
			{
				cInput.ChangeKey(waiting, key);
				waiting = null;
			}
		}

		private void OnGUI()
		{
			if (!showingInputGUI) return;
			foreach (string action in cInput.Actions)
				if (GUILayout.Button(action + ": " + (waiting == action ? "?" : cInput.GetText(action))))
					waiting = action;
			if (GUILayout.Button("Close")) showingInputGUI = false;
		}
	}
}
