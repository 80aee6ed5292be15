/*
 * Adds a named scene on top of the current one from a coroutine, after waiting until it is ready:
 * scenes owned by AssetBundleLoader wait for their bundle, and all others wait on Unity's level
 * streaming.
 */
using System.Collections;
using UnityEngine;

public class AdditiveLoader : MonoBehaviour {
    public void LoadScene(string scene) {
        StartCoroutine(LoadLevelWithProgress(scene));
    }

    private IEnumerator LoadLevelWithProgress(string levelToLoad) {
        if (AssetBundleLoader.Owns(levelToLoad)) {
            while (!AssetBundleLoader.IsLoaded(levelToLoad)) { yield return null; }

            Application.LoadLevelAdditive(levelToLoad);
        } else {
            // Progress is read before each yield, so the loop ends one frame after streaming
            // reports 1.0. The scene is added only if Unity then reports it loadable; otherwise
            // the error is logged and nothing is added.
            float progress;
            do {
                progress = Application.GetStreamProgressForLevel(levelToLoad);
                yield return null;
            } while (progress < 1.0f);

            if (!Application.CanStreamedLevelBeLoaded(levelToLoad)) {
                Session.LogError("Cannot load level " + levelToLoad);
                yield break;
            }

            Application.LoadLevelAdditive(levelToLoad);
        }
    }
}
