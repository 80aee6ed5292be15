/*
 * Serializable style holders pairing a GUIStyle with a font size, grouped into one set of message
 * and window styles.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CustomStyle
{
	public GUIStyle Style;
	public int FontSize;
	
}

[System.Serializable]
public class Style
{
	public CustomStyle MesssageCentredStyle;
	public CustomStyle MesssageSubCentredStyle;
	public CustomStyle MesssageToolStyle;
	public GUIStyle WindowBackground;
}
