/*
 * Plays a fixed comic sequence for a level: one page, then frames and bubbles in order, each step
 * waiting for the previous one to finish before Finish is called.
 */
using System.Collections;
using UnityEngine;

public class Level04Comix : Comix
{
    protected override void StartLevelComix()
    {
        StartCoroutine(StartLevel04Comix());
    }

    IEnumerator StartLevel04Comix()
    {
        yield return StartCoroutine(ShowPage(0, 0.6f));
        // The Vector2 arguments are per-frame positions; the first and fourth frames share the
        // same values.
        yield return StartCoroutine(ShowFrame(0, new Vector2(-2000f, 775f), false));
        yield return StartCoroutine(ShowBubble(0, true));
        yield return StartCoroutine(ShowBubble(1, true));
        yield return StartCoroutine(ShowFrame(1, new Vector2(2263f, 775f), false));
        yield return StartCoroutine(ShowBubble(2, true));
        yield return StartCoroutine(ShowBubble(3, true));
        yield return StartCoroutine(ShowFrame(2, new Vector2(-1031f, -1882f), false));
        yield return StartCoroutine(ShowBubble(4, true));
        yield return StartCoroutine(ShowFrame(3, new Vector2(-2000f, 775f), false));
        yield return StartCoroutine(ShowBubble(5, true));
        // Holds the last page for 3 s so the final bubble stays on screen before the comic
        // finishes.
        yield return StartCoroutine(WaitForPage(3f));
        Finish();
    }
}
