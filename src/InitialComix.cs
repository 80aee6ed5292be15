/*
 * Plays the opening comic while pages 1 to 8 stream in the background from the scenes
 * InitialComix1 to InitialComix8. Page 0 is shown at once. Every later page waits until the static
 * LastLoadedPage reaches its index. The loader raises that value one scene at a time, and
 * CheckSkipButton compares it with the active page to show or hide the skip-step button. After the
 * last page and a final wait, Finish ends the comic.
 */
using System.Collections;
using UnityEngine;

public class InitialComix : Comix {
    const int TotalComixPages = 8;

    /// <summary>
    /// Static, and raised only by LoadPage, so its value carries over to later instances in the
    /// same run.
    /// </summary>
    internal static int LastLoadedPage = 0;

    internal GameObject SkipStepButton;

    protected override void StartLevelComix() {
        StartCoroutine(StartInitialComix());
    }

    private IEnumerator StartInitialComix() {
        // Started but not awaited, so loading runs alongside playback. Each WaitPage below holds
        // playback until that page's scene has been added.
        StartCoroutine(LoadPages());

        yield return StartCoroutine(ShowPage(0));
        yield return StartCoroutine(ShowFrame(0, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(0, false, 0f, 10f, 0.6f));

        yield return StartCoroutine(WaitPage(1));
        yield return StartCoroutine(ShowPage(1));
        yield return StartCoroutine(ShowFrame(1, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(1, false, 0f, 15f, 0.6f));

        yield return StartCoroutine(WaitPage(2));
        yield return StartCoroutine(ShowPage(2));
        yield return StartCoroutine(ShowFrame(2, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(2, false, 0f, 20f, 0.6f));

        yield return StartCoroutine(WaitPage(3));
        yield return StartCoroutine(ShowPage(3));
        yield return StartCoroutine(ShowFrame(3, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(3, false, 0f, 20f, 0.6f));

        yield return StartCoroutine(WaitPage(4));
        yield return StartCoroutine(ShowPage(4));
        yield return StartCoroutine(ShowFrame(4, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(4, false, 0f, 20f, 0.6f));

        yield return StartCoroutine(WaitPage(5));
        yield return StartCoroutine(ShowPage(5));
        yield return StartCoroutine(ShowFrame(5, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(5, false, 0f, 20f, 0.6f));

        yield return StartCoroutine(WaitPage(6));
        yield return StartCoroutine(ShowPage(6));
        yield return StartCoroutine(ShowFrame(6, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(6, false, 0f, 20f, 0.6f));

        yield return StartCoroutine(WaitPage(7));
        yield return StartCoroutine(ShowPage(7));
        yield return StartCoroutine(ShowFrame(7, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(7, false, 0f, 20f, 0.6f));

        // TotalComixPages is 8, so this is the same wait as WaitPage(8).
        yield return StartCoroutine(WaitPage(TotalComixPages));
        yield return StartCoroutine(ShowPage(8));
        yield return StartCoroutine(ShowFrame(8, Vector3.zero, true, 0f, 0f, 1f));
        yield return StartCoroutine(ShowBubble(8, false, 0f, 20f, 0.6f));
        yield return StartCoroutine(WaitForPage(3, "lastWait"));
        Finish();
    }

    /// <summary>
    /// Polls once per frame. It returns at once if the page is already loaded, for example page 3
    /// when LastLoadedPage is already 5.
    /// </summary>
    private IEnumerator WaitPage(int number) {
        while (LastLoadedPage < number) {
            yield return null;
        }
    }

    /// <summary>
    /// A step is skipped only while the skip is allowed. The button is checked again afterwards
    /// because activePage has moved and the next page may not be loaded yet.
    /// </summary>
    internal override void SkipComixStep() {
        if (CheckSkipButton()) {
            base.SkipComixStep();
            CheckSkipButton();
        }        
    }

    /// <summary>
    /// Scans every ComixPage object, inactive ones included, for a matching object name. If none
    /// matches it returns null, and AddPage then receives null.
    /// </summary>
    private ComixPage FindPage(string name) {
        Object[] objs = Resources.FindObjectsOfTypeAll(typeof(ComixPage));

        foreach (var o in objs) {
            if (o.name == name) {
                return (ComixPage)o;
            }
        }

        return null;
    }

    private IEnumerator LoadPage(string scene, string page, int index) {
        while (!Application.CanStreamedLevelBeLoaded(scene)) {
            yield return null;
        }

        AsyncOperation progress = Application.LoadLevelAdditiveAsync(scene);
        while (!progress.isDone) {
            yield return null;
        }

        yield return null;

        var sceneComixPage = FindPage(page);

        AddPage(sceneComixPage);
        // Set only after AddPage, so WaitPage never releases a page that has not been added yet.
        LastLoadedPage = index;
        CheckSkipButton();
    }

    internal bool CheckSkipButton() {
        // Allowed when a page beyond the active one is loaded, or once all pages are in. For
        // example, activePage 2 with LastLoadedPage 2 hides the button, and LastLoadedPage 3 shows
        // it.
        bool skipEnabled = (LastLoadedPage > activePage || LastLoadedPage == TotalComixPages);
        NGUITools.SetActive(SkipStepButton, skipEnabled);
        return skipEnabled;
    }

    private IEnumerator LoadPages() {
        // Loads scenes strictly in order from 1 to 8, awaiting each before the next begins, so
        // LastLoadedPage rises by one per load.
        for (int i = 1; i <= TotalComixPages; i++) {
            yield return StartCoroutine(LoadPage(string.Format("InitialComix{0}", i), string.Format("Page{0}", i), i));
        }
    }
}
