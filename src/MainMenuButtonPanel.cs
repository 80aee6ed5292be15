/*
 * Fades the loading object out over half a second, then deactivates it.
 */
using UnityEngine;
using System.Xml.Serialization;

public class MainMenuButtonPanel : MonoBehaviour
{
    public UIButton buttonPrefab;
    public GameObject loading;

    internal void HideLoading()
    {
        var tween_a = TweenAlpha.Begin(loading, 0.5f, 0.0f);
        // Deactivating only in the finish callback keeps the fade visible.
        tween_a.onFinished = new UITweener.OnFinished((UITweener UI) =>
        {
            NGUITools.SetActive(loading, false);
        });
        
    }
}
