/*
 * Plays the level one comic as a fixed script. The StartLevelComix override launches one coroutine
 * that runs the page, frame and bubble steps inherited from Comix in source order, waiting for
 * each to finish before starting the next, and calls Finish once the last page wait returns.
 */
using System.Collections;
using UnityEngine;

public class Level01Comixx : Comix
{
    /// <summary>
    /// Returns at once after launching the script; the sequence itself runs across later frames.
    /// </summary>
    protected override void StartLevelComix()
    {
        StartCoroutine(StartLevel01Comix());
    }

    private IEnumerator StartLevel01Comix()
    {
        // Each step is yielded through StartCoroutine, so the next step starts only after this one
        // completes; without the yield, the steps would all run at the same time.
        yield return StartCoroutine(ShowPage(0, 0.6f, false));

        yield return StartCoroutine(ShowFrame(0, new Vector2(-2000f, 775f), false, 0, 1, 0.6f));

        yield return StartCoroutine(ShowFrame(1, new Vector2(2263f, 775f), false, 0, 1, 0.6f));

        yield return StartCoroutine(ShowFrame(2, new Vector2(-1031f, -1882f), false, 0, 1, 0.6f));

        yield return StartCoroutine(ShowFrame(3, new Vector2(1031f, 768f), false, 0, 1, 0.6f));

        yield return StartCoroutine(ShowFrame(4, new Vector2(-1031f, -1882f), false, 0, 1, 0.6f));

        yield return StartCoroutine(ShowBubble(0, true, 0, 4, 0.6f));
        // Holds page 0 with a 3f wait before page 1 replaces it; the final page uses 0f instead.
        yield return StartCoroutine(WaitForPage(3f, string.Empty));

        yield return StartCoroutine(ShowPage(1, 0.6f, false));
        yield return StartCoroutine(ShowFrame(5, new Vector2(-2000f, 775f), false, 0, 1, 0.6f));


        // Bubble indices are not sequential (9 appears between frames 6 and 7, and 8 appears
        // last), so display order follows these lines, not the index values.
        yield return StartCoroutine(ShowBubble(1, true, 0, 4, 0.6f));
        yield return StartCoroutine(ShowBubble(2, true, 0, 4, 0.6f));
        yield return StartCoroutine(ShowFrame(6, new Vector2(-1024f, -1670f), false, 0, 1, 0.6f));
        yield return StartCoroutine(ShowBubble(9, true, 0, 4, 0.6f));

        yield return StartCoroutine(ShowFrame(7, new Vector2(2263f, 775f), false, 0, 1, 0.6f));
        yield return StartCoroutine(ShowBubble(3, true, 0, 4, 0.6f));
        yield return StartCoroutine(ShowBubble(4, true, 0, 4, 0.6f));
        yield return StartCoroutine(ShowFrame(8, new Vector2(-1031f, -1882f), false, 0, 1, 0.6f));
        yield return StartCoroutine(ShowBubble(5, true, 0, 4, 0.6f));
        yield return StartCoroutine(ShowBubble(6, true, 0, 4, 0.6f));

        yield return StartCoroutine(ShowPage(2, 0.6f, false));
        yield return StartCoroutine(ShowFrame(9, new Vector2(-1600f, -17f), false, 0, 1, 0.6f));

        yield return StartCoroutine(ShowBubble(8, true, 0, 4, 0.6f));
        yield return StartCoroutine(WaitForPage(0f, string.Empty));
        // Reached only after every step above has finished.
        Finish();
    }
}
