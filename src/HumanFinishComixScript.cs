/*
 * Plays a two-page comic as one chained coroutine that StartLevelComix launches. Each page, frame
 * and bubble waits for the one before it, so Finish runs only after the whole sequence, including
 * the wait on page 2, has played.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HumanFinishComixScript : Comix
{

    protected override void StartLevelComix()
    {
        StartCoroutine(StartHumanFinishComix());
    }

    IEnumerator StartHumanFinishComix()
    {
        yield return StartCoroutine(ShowPage(0, 0.6f));
        yield return StartCoroutine(ShowFrame(0));
        // Bubble indices keep counting across frames and pages (0 to 9 over frames 0 to 6), so
        // adding a bubble means renumbering every later one.
        yield return StartCoroutine(ShowBubble(0, true, 0, 4, 0.6f));
        yield return StartCoroutine(ShowBubble(1, true, 0, 4, 0.6f));

        yield return StartCoroutine(ShowFrame(1));
        yield return StartCoroutine(ShowBubble(2, true, 0, 4, 0.6f));
        yield return StartCoroutine(ShowBubble(3, true, 0, 4, 0.6f));

        yield return StartCoroutine(ShowFrame(2));
        yield return StartCoroutine(ShowBubble(4, true, 0, 4, 0.6f));

        yield return StartCoroutine(ShowFrame(3));
        yield return StartCoroutine(ShowBubble(5, true, 0, 4, 0.6f));

        yield return StartCoroutine(ShowPage(1, 0.6f));

        yield return StartCoroutine(ShowFrame(4));
        yield return StartCoroutine(ShowBubble(6, true, 0, 4, 0.6f));

        yield return StartCoroutine(ShowFrame(5));
        yield return StartCoroutine(ShowBubble(7, true, 0, 4, 0.6f));
        yield return StartCoroutine(ShowBubble(8, true, 0, 4, 0.6f));

        yield return StartCoroutine(ShowFrame(6));
        yield return StartCoroutine(ShowBubble(9, true, 0, 4, 0.6f));

        yield return StartCoroutine(WaitForPage(2, string.Empty));

        Finish();
    }

}
