/*
 * Shows a logo image read from a file beside the application, and moves on to the Loader scene if
 * reading it fails. Start hooks screen-size changes when a ScreenManager is present, builds a file
 * URL from the data path and starts the download. On an error, StartLoader waits until Loader is
 * downloaded or streamable and then loads it. On success, the texture is set and the scene stays,
 * so loading then needs a call to the public StartLoader.
 */
using System.Collections;
using UnityEngine;

public class LogoScene : Script {
    public UITexture Logo;

    public void ResizeScreen(Vector2 newScreenSize, bool isFullscreen) {
        GuiBase.UpdateResizeKoef();
    }

    private void LogoSceneManualStart() {
        var screenManager = GetComponent<ScreenManager>();

        if (screenManager != null) {
            screenManager.onScreenSizeChanged = ResizeScreen;

            GuiBase.CheckOrAddUIRoot();
            screenManager.ResizeScreen();
        }
    }

    private void Start() {
        LogoSceneManualStart();

        // The data path goes up two levels on macOS and one on Windows, so the file is looked up
        // next to the built application; other platforms use the path as is.
        string url;
        var path = Application.dataPath;
        if (Application.platform == RuntimePlatform.OSXPlayer) {
            path += "/../../";
        } else if (Application.platform == RuntimePlatform.WindowsPlayer) {
            path += "/../";
        }
        // In the editor, the image comes from the GUI folder under the data path instead.
        if (Application.isEditor) {
            url = "file://" + path + "/GUI/dalderio-logo.png";
        } else {
            url = "file://" + path + "/logo/logo.jpg";
        }
        Debug.Log(url);
        StartCoroutine(StartDownload(url));
    }

    private IEnumerator StartDownload(string photo) {
        var www = new WWW(photo);
        yield return www;

        if (www.error != null) {
            Debug.Log(www.error);
            StartLoader();
        } else {
            var mTex = www.texture;
            if (mTex != null) {
                Logo.mainTexture = mTex;
            }
            www.Dispose();
        }
    }

    public void StartLoader() {
        StartCoroutine(LoadLoader());
    }

    private IEnumerator LoadLoader() {
        yield return StartCoroutine(WaitForLevel("Loader"));
        // If Loader cannot be streamed at this point, yield break ends the coroutine and no load
        // happens.
        while (!Application.CanStreamedLevelBeLoaded("Loader")) { yield break; }
        yield return StartCoroutine(LoadSceneWithProgress("Loader"));
    }

    private IEnumerator LoadSceneWithProgress(string scene) {
        AsyncOperation async = Application.LoadLevelAsync(scene);
        while ((async != null) && !async.isDone) {
            yield return null;
        }
    }

    /// <summary>
    /// Waits until each named level is ready. Bundle-owned levels must be loaded by
    /// AssetBundleLoader, and the others must be streamable by Unity.
    /// </summary>
    private IEnumerator WaitForLevel(params string[] levels) {
        while (!AssetBundleLoader.master) { yield return null; }

        while (true) {
            long downloadedBytes = 0;
            bool allOk = true;
            long totalSize = 0;

            foreach (var level in levels) {
                // The size always comes from AssetBundleLoader.GetSceneSize. The fraction comes
                // from the bundle loader or from Unity streaming, depending on ownership.
                var owns = AssetBundleLoader.Owns(level);
                totalSize += AssetBundleLoader.GetSceneSize(level);
                if (owns) {
                    allOk = allOk && AssetBundleLoader.IsLoaded(level);
                    downloadedBytes += (long)(AssetBundleLoader.GetProgress(level) * AssetBundleLoader.GetSceneSize(level));
                } else {
                    allOk = allOk && Application.CanStreamedLevelBeLoaded(level);
                    downloadedBytes += (long)(Application.GetStreamProgressForLevel(level) * AssetBundleLoader.GetSceneSize(level));
                }
            }

            if (allOk) { break; }
            yield return null;
        }
    }
}
