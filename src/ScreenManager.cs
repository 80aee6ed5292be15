/*
 * Polls the screen size and full-screen flag every frame and, when either differs from the last
 * recorded values, stores the new values and notifies onScreenSizeChanged subscribers. It then
 * makes UIOptimizedAnchor recompute twice: once immediately and once more 0.1 seconds later.
 */
using UnityEngine;
using System.Collections;

public class ScreenManager : MonoBehaviour {

    public OnScreenSizeChange onScreenSizeChanged;

    private Vector2 lastScreenSize;
    private bool lastScreenState;

    void Awake () {
        lastScreenSize = new Vector2(Screen.width, Screen.height);
        lastScreenState = Screen.fullScreen;
        if (onScreenSizeChanged != null) {
            onScreenSizeChanged(lastScreenSize, Screen.fullScreen);
        }
    }

    void Update () {
        Vector2 newSize = new Vector2(Screen.width, Screen.height);

        // Both values are compared, so switching full screen at an unchanged resolution still
        // triggers a resize.
        if (lastScreenSize != newSize || lastScreenState != Screen.fullScreen) {
            ResizeScreen();
        }
    }

    public void ResizeScreen() {

        Vector2 newSize = new Vector2(Screen.width, Screen.height);
        lastScreenSize = newSize;
        lastScreenState = Screen.fullScreen;

        if (onScreenSizeChanged != null) {
            onScreenSizeChanged(newSize, Screen.fullScreen);
        }

        UIOptimizedAnchor.OnResize();
        StartCoroutine(ResizeOnceMore());
    }

    IEnumerator ResizeOnceMore() {
        yield return new WaitForSeconds(0.1f);
        UIOptimizedAnchor.OnResize();
    }
}
