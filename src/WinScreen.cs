/*
 * Victory screen that plays the same logo-then-slide animation as the defeat screen and fills the
 * stats window. It wires continue to the stored next scene and quit to the main menu. Which of the
 * two buttons shows depends on the game type and on nextScene, so SetNextScene has to be called
 * before Start. A null nextScene matches no case in the final switch.
 */
using UnityEngine;

public class WinScreen : MonoBehaviour
{
    public UIButton PrepareButton;
    public UIButton QuitButton;
    public Transform Logo;
    public Transform StatsWindow;

    string nextScene;
    FinishState finishState;

    internal void SetNextScene(string nextScene)
    {
        this.nextScene = nextScene;
    }

    internal void SetFinishState(FinishState finishState)
    {
        this.finishState = finishState;
        Debug.Log("Win Screen:" + this.finishState);
    }

    void Start()
    {
        transform.localPosition = new Vector3(0, 0, -200);
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        // Start sets finishState to Win regardless of any earlier SetFinishState call.
        finishState = FinishState.Win;

        // Both buttons start one screen width off the right edge, continue at y -230 above quit at
        // -290.
        PrepareButton.transform.localPosition = new Vector3(GuiBase.screenWidth, -230, 0);
        QuitButton.transform.localPosition = new Vector3(GuiBase.screenWidth, -290, 0);
        StatsWindow.localPosition = new Vector3(0, -GuiBase.screenHeight, 0);
        Logo.localPosition = new Vector3(0, 0, 0);
        Logo.localScale = new Vector3(12, 12, 12);

        float logoFirst = 0.5f;
        float logo2nd = 1f;

        TweenAlpha.Begin(Logo.FindChild("Text").gameObject, logoFirst, 1).from = 0;
        TweenAlpha.Begin(transform.FindChild("Back").gameObject, logoFirst, 0.5f).from = 0;
        TweenScale scale = TweenScale.Begin(Logo.gameObject, logoFirst, new Vector3(1, 1, 1));
        scale.method = UITweener.Method.EaseIn;

        // Same timing as the defeat screen: a 0.5 s shrink from scale 12, then 1 s ease-in-out
        // slides with the logo rising to y 270.
        scale.onFinished = delegate(UITweener tween)
        {
            TweenPosition.Begin(PrepareButton.gameObject, logo2nd, new Vector3(0, -230, 0)).method = UITweener.Method.EaseInOut;
            TweenPosition.Begin(QuitButton.gameObject, logo2nd, new Vector3(0, -290, 0)).method = UITweener.Method.EaseInOut;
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
            // Continue loads whatever SetNextScene stored, after OnQuit as in quit.
            The.gameLogic.OnQuit();
            Session.LoadScene(nextScene);
        };
        // Campaign shows only continue and other modes show only quit; the switch below can also
        // hide continue, and then shows quit instead.
        if (Session.GameType == GameType.Campaign)
        {
            NGUITools.SetActive(QuitButton.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(PrepareButton.gameObject, false);
        }
        // Example: a campaign win with nextScene "MainMenu" first hides quit, then this case hides
        // continue and reactivates quit; "UpgradeScreen" or any other name keeps the game-type
        // choice.
        switch (nextScene)
        {
            case "MainMenu": NGUITools.SetActive(PrepareButton.gameObject, false); NGUITools.SetActive(QuitButton.gameObject, true); break;
            case "UpgradeScreen": break;
        }
    }
}
