/*
 * Animates a defeat screen into place and wires its three buttons: quit goes to the main menu,
 * prepare goes to the upgrade scene, and restart reloads the level. Start sets the logo enlarged
 * at the centre and puts the buttons and stats window off screen. It fades in the text and
 * backdrop, and when the logo's shrink finishes it slides everything to rest. SetAllowedActions
 * has to be called before Start, because button visibility is decided only there.
 */
using UnityEngine;

public class LoseScreen : MonoBehaviour
{
    public UIButton RestartButton;
    public UIButton PrepareButton;
    public UIButton QuitButton;
    public Transform Logo;
    public Transform StatsWindow;

    bool quit;
    bool prepare;
    bool restart;

    /// <summary>
    /// Flags default to false, so if this is never called, all three buttons end up hidden.
    /// </summary>
    internal void SetAllowedActions(bool prepare, bool quit, bool restart)
    {
        this.prepare = prepare;
        this.quit = quit;
        this.restart = restart;
    }

    void RestartFromLoseScreen()
    {
        // Restart needs at least one life; with none, the life/VIP popup opens over this screen
        // and the level is not reloaded.
        if (Session.IntegrationService.Get(WealthType.LIVES) > 0)
        {
            // OnQuit runs before the reload, as the quit and prepare handlers also do before
            // changing scene.
            The.gameLogic.OnQuit();
            Session.LoadGameLevel();
        }
        else
        {
            GuiBase.ShowLifeAndVipPopup(transform);
        }
    }
    void Start()
    {
        transform.localPosition = new Vector3(0, 0, -200);
        transform.localRotation = Quaternion.Euler(0, 0, 0);

        // When both restart and quit are allowed, quit sits at y -290 under restart at -230;
        // otherwise quit takes the upper -230 slot. Quit starts off the right edge and restart off
        // the left, so they slide in from opposite sides.
        QuitButton.transform.localPosition = new Vector3(GuiBase.screenWidth, restart && quit ? -290 : -230, 0);
        PrepareButton.transform.localPosition = new Vector3(GuiBase.screenWidth, -290, 0);
        RestartButton.transform.localPosition = new Vector3(-GuiBase.screenWidth, -230, 0);
        StatsWindow.localPosition = new Vector3(0, -GuiBase.screenHeight, 0);
        Logo.localPosition = new Vector3(0, 0, 0);
        Logo.localScale = new Vector3(12, 12, 12);

        float logoFirst = 0.5f;
        float logo2nd = 1f;

        TweenAlpha.Begin(Logo.FindChild("Text").gameObject, logoFirst, 1).from = 0;
        TweenAlpha.Begin(transform.FindChild("Back").gameObject, logoFirst, 0.5f).from = 0;
        TweenScale scale = TweenScale.Begin(Logo.gameObject, logoFirst, new Vector3(1, 1, 1));
        scale.method = UITweener.Method.EaseIn;

        // Second stage: once the logo reaches scale 1 after 0.5 s, the buttons and stats window
        // slide to x 0 over 1 s, and the logo itself rises to y 270.
        scale.onFinished = delegate(UITweener tween)
        {
            TweenPosition.Begin(QuitButton.gameObject, logo2nd, new Vector3(0, restart && quit ? -290 : -230, 0)).method = UITweener.Method.EaseInOut;
            TweenPosition.Begin(RestartButton.gameObject, logo2nd, new Vector3(0, -230, 0)).method = UITweener.Method.EaseInOut;
            TweenPosition.Begin(PrepareButton.gameObject, logo2nd, new Vector3(0, -290, 0)).method = UITweener.Method.EaseInOut;
            TweenPosition.Begin(tween.gameObject, logo2nd, new Vector3(0, 270, 0)).method = UITweener.Method.EaseInOut;
            TweenPosition.Begin(StatsWindow.gameObject, logo2nd, new Vector3(0, 0, 0)).method = UITweener.Method.EaseInOut;
        };

        UILabel statisticLabel = StatsWindow.FindChild("Label").GetComponent<UILabel>();
        GameInfo gameInfo = Session.sessionPlayer.gameInfo;
        if (gameInfo != null) statisticLabel.text = gameInfo.GenerateStats();

        UIEventListener.Get(QuitButton.gameObject).onClick = delegate(GameObject a)
        {
            The.gameLogic.OnQuit();
            Session.LoadScene("MainMenu");
        };
        UIEventListener.Get(PrepareButton.gameObject).onClick = delegate(GameObject a)
        {
            The.gameLogic.OnQuit();
            Session.LoadScene("UpgradeScreen");
        };
        UIEventListener.Get(RestartButton.gameObject).onClick = delegate(GameObject a)
        {
            RestartFromLoseScreen();
        };
        // Inactive buttons stay hidden even though their tweens and click handlers were still set
        // up above.
        NGUITools.SetActive(QuitButton.gameObject, quit);
        NGUITools.SetActive(RestartButton.gameObject, restart);
        NGUITools.SetActive(PrepareButton.gameObject, prepare);
    }
}
