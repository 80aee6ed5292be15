/*
 * Offers the player a choice after defeat: pay rubies to resurrect, restart, return to the map, or
 * decline, with an optional statistics popup. StartAnimation is the entry point: it pauses the
 * game, disables the camera effect, gathers stats and plays the logo and panel intro. Close
 * reverses the pause and the effect and destroys the screen. Button choices that leave the screen
 * set a defeat mode on Session before closing, while Update closes it without a mode once game
 * logic stops allowing resurrection.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreloseScreen : MonoBehaviour
{
    public UIPanel Logo;
    public UIPanel FrontPanel;

    public GameObject statsButton;
    public GameObject buttonMap;
    public GameObject buttonRestart;
    public GameObject buttonResurrect;
    public GameObject buttonDontResurrect;
    public UILabel ResurrectPriceLabel;
    public GameObject buttonClose;

    public BuyScreen buyScreenPrefab;
    public IngamePopup PanelMenu;

    /// <summary>
    /// Holds where the logo sat before StartAnimation moved it to the origin, so the second stage
    /// can slide it back there.
    /// </summary>
    Vector3 logoPos;
    string statistics;
    /// <summary>
    /// Guards Close so the pause is popped only once; the close button, for example, reaches Close
    /// twice.
    /// </summary>
    bool closed;
    void RestartFromPreloseScreen()
    {
        // A missing integration service counts as having lives, so restart goes ahead.
        if (Session.IntegrationService == null || Session.IntegrationService.Get(WealthType.LIVES) > 0)
        {
            Lose(DefeatMode.Restart);
        }
        else
        {
            GuiBase.ShowLifeAndVipPopup(PanelMenu.transform);
        }
    }

    void Start()
    {
        ResurrectPriceLabel.text = RubySetup.ResurrectPriceRuby.ToString() + " [ruby]";

        PanelMenu.persistent = true;
        UIEventListener.Get(statsButton.gameObject).onClick = ShowStats;
        UIEventListener.Get(buttonRestart.gameObject).onClick = delegate(GameObject a)
        {
            RestartFromPreloseScreen();
        };
        UIEventListener.Get(buttonMap.gameObject).onClick = delegate(GameObject a)
        {
            Lose(DefeatMode.HeroDeath);
        };
        UIEventListener.Get(buttonClose.gameObject).onClick = delegate(GameObject a)
        {
            // Lose already calls Close, so the following Close returns at once on the closed flag.
            Lose(DefeatMode.HeroDeath);
            Close();
        };
        UIEventListener.Get(buttonResurrect.gameObject).onClick = delegate(GameObject a)
        {
            // With a service, resurrection happens only if Consume takes the ruby price; otherwise
            // the payment window opens and this screen stays. Without a service it resurrects free
            // only when cheats are on, and otherwise the click does nothing.
            if (Session.IntegrationService != null)
            {
                if (Session.IntegrationService.Consume(WealthType.RUBIES, RubySetup.ResurrectPriceRuby, TransactionType.Resurrect))
                {
                    Session.SetResurrectMode(DefeatMode.Resurrect);
                    Music.RestorePrevious();
                    Close();
                }
                else
                {
                    GuiBase.OpenPaymentWindow(transform);
                }
            }
            else if (GlobalSetup.Cheats)
            {
                Session.SetResurrectMode(DefeatMode.Resurrect);
                Music.RestorePrevious();
                Close();
            }
        };
        UIEventListener.Get(buttonDontResurrect.gameObject).onClick = delegate(GameObject a)
        {
            // Declining neither closes this screen nor sets a defeat mode; it only starts the
            // PanelMenu animation.
            PanelMenu.StartAnimation(transform);
        };
    }

    void Lose(DefeatMode defeatMode)
    {
        Session.SetResurrectMode(defeatMode);
        Close();
    }

    void Close()
    {
        // Undoes StartAnimation: pops the pause it pushed and re-enables the camera effect.
        if (closed)
            return;
        closed = true;
        NGUITools.DestroyImmediate(gameObject);
        The.gameLogic.PopPause();
        The.ui.cameraFX.enabled = true;
    }

    void Update()
    {
        // Checked every frame, so the screen closes as soon as resurrection becomes disallowed.
        if (!The.gameLogic.AllowRessurect)
        {
            Debug.Log("!The.gameLogic.AllowRessurect - close ressurect window");
            Close();
        }
    }

    internal void StartAnimation()
    {
        // Here no pause was pushed yet, so closed is set directly instead of calling Close, which
        // would pop a pause.
        if (!The.gameLogic.AllowRessurect)
        {
            closed = true;
            NGUITools.DestroyImmediate(gameObject);
            return;
        }
        The.gameLogic.gui.cinematic.RemoveCinematicLines();
        The.gameLogic.PushPause(false, true);
        The.ui.cameraFX.enabled = false;
        RefreshData();
        float logoFirst = 0.5f;
        float logo2nd = 0.3f;
        float logoDelay = 0.3f;
        Logo.transform.localPosition = new Vector3(0, 0, 0);
        TweenAlpha.Begin(Logo.gameObject, logoFirst, 1).from = 0;
        // The logo fades in from 0 while shrinking from scale 30 to 1 over 0.5 s.
        TweenScale tweenScale = TweenScale.Begin(Logo.gameObject, logoFirst, new Vector3(1, 1, 1));
        tweenScale.from = new Vector3(30, 30, 1);
        tweenScale.method = UITweener.Method.EaseIn;

        // After the shrink and a 0.3 s delay, over 0.3 s the logo returns to logoPos while the
        // front panel fades in and rises to the origin.
        tweenScale.onFinished = delegate(UITweener a)
        {
           TweenPosition tweenPosition = TweenPosition.Begin(Logo.gameObject, logo2nd, logoPos);
           tweenPosition.delay = logoDelay;

           TweenAlpha tweenAlpha = TweenAlpha.Begin(FrontPanel.gameObject, logo2nd, 1);
           tweenAlpha.from = 0;
           tweenAlpha.delay = logoDelay;
           TweenPosition tweenPosition2 = TweenPosition.Begin(FrontPanel.gameObject, logo2nd, new Vector3(0, 0, 0));
           tweenPosition2.delay = logoDelay;
        };
    }

    void ShowStats(GameObject go)
    {
        SmallPopup.CallSmallPopup(transform, Localization.Localize("BattleStatistics"), string.Empty, Localization.Localize("BattleStatistics"), statistics, null, new List<SmallPopupButton> { new SmallPopupButton(Localization.Localize("Close"), SmallPopupButton.ButtonType.Blue) }, false);
    }

    void GenerateStats()
    {
        // End time is fixed before stats are read; with no gameInfo the stats button is hidden
        // instead of offering empty text.
        The.gameLogic.SetEndGameTime();
        GameInfo gameInfo = The.Players.Local.gameInfo;
        if (gameInfo != null)
        {
            statistics = gameInfo.GenerateStats();
            NGUITools.SetActive(statsButton, true);
        }
        else
        {
            statistics = string.Empty;
            NGUITools.SetActive(statsButton, false);
        }
    }

    void RefreshData()
    {
        Logo.alpha = 0;
        // Parks the panel one screen height below, scaled by resizeKoef into UI units, as the
        // start of its rise.
        FrontPanel.transform.localPosition = new Vector3(0, -Screen.height * GuiBase.resizeKoef, 0);

        logoPos = Logo.transform.localPosition;
        GenerateStats();
    }
}
