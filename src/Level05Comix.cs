/*
 * Plays the level 5 comic as one chain of awaited steps: page 0 appears, then four frames, each
 * followed by its own speech bubbles. Bubble indices run 0 to 10 across the frames. After a 3 s
 * page wait, Finish ends the comic.
 */
using System.Collections;
using UnityEngine;


public class Level05Comix : Comix
{
    protected override void StartLevelComix()
    {
        StartCoroutine(StartLevel05Comix());
    }

    System.Collections.IEnumerator StartLevel05Comix()
    {
        yield return StartCoroutine(ShowPage(0, 0.6f));

        // Frames 0 and 3 are shown with the same offset vector; every frame and bubble here uses a
        // 0.6 s final argument.
        yield return StartCoroutine(ShowFrame(0, new Vector2(-2000f, 775f), false, 0f, 1f, 0.6f));
        yield return StartCoroutine(ShowBubble(0, true, 0f, 4f, 0.6f));
        yield return StartCoroutine(ShowBubble(1, true, 0f, 4f, 0.6f));

        yield return StartCoroutine(ShowFrame(1, new Vector2(2263f, 775f), false, 0f, 1f, 0.6f));
        yield return StartCoroutine(ShowBubble(2, true, 0f, 4f, 0.6f));
        yield return StartCoroutine(ShowBubble(3, true, 0f, 4f, 0.6f));

        yield return StartCoroutine(ShowFrame(2, new Vector2(-1031f, -1882f), false, 0f, 1f, 0.6f));
        yield return StartCoroutine(ShowBubble(4, true, 0f, 4f, 0.6f));
        yield return StartCoroutine(ShowBubble(5, true, 0f, 4f, 0.6f));
        yield return StartCoroutine(ShowBubble(6, true, 0f, 4f, 0.6f));

        yield return StartCoroutine(ShowFrame(3, new Vector2(-2000f, 775f), false, 0f, 1f, 0.6f));
        yield return StartCoroutine(ShowBubble(7, true, 0f, 4f, 0.6f));
        yield return StartCoroutine(ShowBubble(8, true, 0f, 4f, 0.6f));
        yield return StartCoroutine(ShowBubble(9, true, 0f, 4f, 0.6f));
        yield return StartCoroutine(ShowBubble(10, true, 0f, 4f, 0.6f));

        // Finish runs only after every frame, bubble and this page wait have completed.
        yield return StartCoroutine(WaitForPage(3f));

        Finish();
    }
}
