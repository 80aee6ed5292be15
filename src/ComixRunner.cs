/*
 * Start wires up screen resizing, then ShowComix spawns the comic under the centre panel and hands
 * it LoadNextLevel as its finish callback. Skip also calls LoadNextLevel, and Next advances the
 * comic one step.
 */
using System.Collections;
using UnityEngine;

public class ComixRunner : Script
{
    public Comix comixPrefab;

    public GameObject SkipButton;
    public GameObject NextButton;
    private Comix comix;

    /// <summary>
    /// Both parameters are unused; only the resize factor is recomputed.
    /// </summary>
    public void ResizeScreen(Vector2 newScreenSize, bool isFullscreen)
    {
        GuiBase.UpdateResizeKoef(false);
    }

    void Start()
    {
        ScreenManager manager = GetComponent<ScreenManager>();

        if (manager != null)
        {
            manager.onScreenSizeChanged = ResizeScreen;
            GuiBase.CheckOrAddUIRoot();
            manager.ResizeScreen();
        }

        ShowComix();
    }

    void ShowComix()
    {
        comix = NGUITools.AddChild(GuiBase.PanelCenter, comixPrefab.gameObject).GetComponent<Comix>();

        if (SkipButton != null)
        {
            UIEventListener.Get(SkipButton).onClick = delegate
            {
                LoadNextLevel();
            };
        }

        if (NextButton != null)
        {
            NGUITools.SetActive(NextButton.gameObject, true);

            UIEventListener.Get(NextButton).onClick = delegate
            {
                comix.SkipComixStep();
            };
        }

        comix.StartComix(LoadNextLevel);

        // Skip appears only after the current level's scene bundle reports as loaded, polled once
        // per frame; with no current level it appears at once.
        StartCoroutine(ShowSkipButtonCoroutine());
    }

    void LoadNextLevel()
    {
        Session.LoadGameLevel();
    }

    IEnumerator ShowSkipButtonCoroutine()
    {
        if (Session.CurrentLevel != null)
        {
            while (!AssetBundleLoader.IsLoaded(Session.CurrentLevel.Scene))
                yield return null;
        }
        
        if(SkipButton != null)
            NGUITools.SetActive(SkipButton.gameObject, true);
    }

    void OnGUI()
    {
        // Runs on every GUI pass, so session errors are drawn on this screen.
        Session.PrintErrors();
    }
}
