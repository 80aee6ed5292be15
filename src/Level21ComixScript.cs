/*
 * Plays a two-page level comic as one sequential coroutine. Each ShowPage, ShowFrame and
 * ShowBubble call is awaited before the next begins, so frames and speech bubbles appear strictly
 * in order. Every frame uses the same (-2000, 775) vector and the same timing arguments. Finish
 * runs only after the wait on page 2 completes.
 */
using System.Collections;
using UnityEngine;

public class Level21ComixScript : Comix
{
	protected override void StartLevelComix()
	{
		StartCoroutine(StartLevel21Comix() );
	}

	IEnumerator StartLevel21Comix()
	{
		yield return StartCoroutine(ShowPage(0, 0.6f));
		// On page 0, frame 1 is shown before frame 0.
		yield return StartCoroutine(ShowFrame(1, new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowFrame(0, new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowBubble(0,true,0,4,0.6f));
		yield return StartCoroutine(ShowFrame(2, new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowBubble(1,true, 0, 4, 0.6f));
		yield return StartCoroutine(ShowFrame(3, new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowBubble(2,true, 0, 4, 0.6f));

		// Bubbles 3 and 4 follow bubble 2 without a new frame in between, so all three appear
		// while frame 3 is the latest frame shown.
		yield return StartCoroutine(ShowBubble(3, true, 0, 4, 0.6f));
		yield return StartCoroutine(ShowBubble(4, true, 0, 4, 0.6f));

		yield return StartCoroutine(ShowFrame(4, new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowBubble(5, true, 0, 4, 0.6f));

		// Page 1 pairs each frame with one bubble, frames 5 to 8 with bubbles 6 to 9.
		yield return StartCoroutine(ShowPage(1, 0.6f));
		yield return StartCoroutine(ShowFrame(5,new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowBubble(6, true, 0, 4, 0.6f));
		yield return StartCoroutine(ShowFrame(6,new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowBubble(7,true, 0, 4, 0.6f));
		yield return StartCoroutine(ShowFrame(7,new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowBubble(8, true, 0, 4, 0.6f));
		yield return StartCoroutine(ShowFrame(8,new Vector2(-2000, 775), false, 0, 1, 0.6f));
		yield return StartCoroutine(ShowBubble(9, true, 0, 4, 0.6f));

		yield return StartCoroutine(WaitForPage(2, string.Empty));

		Finish();
	}




}
