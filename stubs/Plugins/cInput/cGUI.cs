// Stand-in for cInput 2's cGUI key-binding screen: only its shown/hidden state and skin are kept; nothing is drawn.
using UnityEngine;

public static class cGUI
{
	public static GUISkin cSkin;
	public static bool showingInputGUI;

	public static void ToggleGUI()
	{
		showingInputGUI = !showingInputGUI;
	}
}
