using UnityEngine;

/// <summary>
/// The minimap camera: a strip across the top of the screen showing the whole level.
/// </summary>
public class Minimap : MonoBehaviour
{
    public static Rect MinimapArea;
    public MinimapPanel minimapPanel;

    public void ManualStart()
    {
        minimapPanel = (MinimapPanel)FindObjectOfType(typeof(MinimapPanel));
        ResizeScreen();
    }

    public void ResizeScreen()
    {
        float height = 30 * GuiBase.resizeKoef / Screen.height;
        MinimapArea = new Rect(0, 1 - height, 1, height);
        camera.rect = MinimapArea;
        float left = The.AllGraph.Left.position.x;
        float right = The.AllGraph.Right.position.x;
        transform.position = new Vector3((left + right) / 2, transform.position.y, transform.position.z);
        camera.orthographicSize = (right - left) / 2 / camera.aspect;
    }

    /// <summary>
    /// The world area the main camera shows.
    /// </summary>
    public Rect GetMinimapRect()
    {
        Camera main = Camera.main;
        float halfHeight = main.orthographicSize;
        float halfWidth = halfHeight * main.aspect;
        Vector3 center = main.transform.position;
        return new Rect(center.x - halfWidth, center.y - halfHeight, 2 * halfWidth, 2 * halfHeight);
    }
}
