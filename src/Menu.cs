using System;
using UnityEngine;

/// <summary>
/// An IMGUI window centred on screen with a localized caption and a close button; call from OnGUI.
/// </summary>
public static class Menu
{
    private const int RowHeight = 30;

    public static void Begin(string caption, int rows, int width, int x, Action onClose)
    {
        int height = (rows + 1) * RowHeight;
        GUILayout.BeginArea(new Rect((Screen.width - width) / 2 + x, (Screen.height - height) / 2, width, height));
        GUILayout.BeginHorizontal();
        GUILayout.Label(caption.Localize());
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("X"))
        {
            onClose();
        }
        GUILayout.EndHorizontal();
    }

    public static void End()
    {
        GUILayout.EndArea();
    }
}
