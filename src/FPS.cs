/*
 * Counts frames, and every half second of real time rewrites stringFPS with the average rate over
 * that span, to one decimal.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    public string stringFPS = string.Empty;
    private int frames;
    private float since;

    private void Update()
    {
        frames++;
        float now = Time.realtimeSinceStartup;
        if (now - since >= 0.5f)
        {
            stringFPS = (frames / (now - since)).ToString("F1");
            frames = 0;
            since = now;
        }
    }
}
