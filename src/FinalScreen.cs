/*
 * Builds the campaign-completion screen under the center panel and plays a two-stage intro. The
 * logo fades in while shrinking from 12x to normal scale. When that finishes, the menu button
 * slides in from the left, the logo rises and the stats window slides up, each over one second.
 * The stats label shows the localized completion text, plus an unlock line when endless mode is
 * enabled, and the menu button loads the MainMenu scene.
 */
using UnityEngine;

public class FinalScreen : Script {
    public GameObject winScreenPrefab;

    internal Transform winScreen;

    private void Start() {
        GuiBase.CheckOrAddUIRoot();

        // winScreen is internal and can be assigned before Start; the prefab is instantiated only
        // when it is still unset.
        if (winScreen == null) {
            winScreen = NGUITools.AddChild(GuiBase.PanelCenter, winScreenPrefab).transform;
        }

        winScreen.localPosition = new Vector3(0, 0, 0);
        winScreen.localRotation = Quaternion.Euler(0, 0, 0);
        // The menu starts one screen width to the left and the stats window one screen height
        // below, so the second-stage tweens slide them into view.
        winScreen.FindChild("MainMenu").localPosition = new Vector3(-GuiBase.screenWidth, -290, 30);
        winScreen.FindChild("StatsWindow").localPosition = new Vector3(0, -GuiBase.screenHeight, 0);;
        winScreen.FindChild("Logo").localPosition = new Vector3(0, 0, 0);
        winScreen.FindChild("Logo").localScale = new Vector3(12, 12, 12);

        const float firstMoveTime = 0.5f;
        const float secondMoveTime = 1f;

        TweenAlpha alpha = TweenAlpha.Begin(winScreen.FindChild("Logo").FindChild("Text").gameObject, firstMoveTime, 1f);
        alpha.from = 0.0f;

        TweenScale scale = TweenScale.Begin(winScreen.FindChild("Logo").gameObject, firstMoveTime, new Vector3(1f, 1f, 1f));
        scale.method = UITweener.Method.EaseIn;
        // Chained on the scale tween's finish so the slide-ins start only after the 0.5 s logo
        // intro. tween.gameObject here is the logo.
        scale.onFinished = delegate(UITweener tween) {
            TweenPosition position = TweenPosition.Begin(winScreen.FindChild("MainMenu").gameObject, secondMoveTime, new Vector3(0, -290, 30));
            position.method = UITweener.Method.EaseInOut;

            TweenPosition logoPosition = TweenPosition.Begin(tween.gameObject, secondMoveTime, new Vector3(0, 212, 0));
            logoPosition.method = UITweener.Method.EaseInOut;

            TweenPosition statsPosition = TweenPosition.Begin(winScreen.FindChild("StatsWindow").gameObject, secondMoveTime, new Vector3(0, -25, 0));
            statsPosition.method = UITweener.Method.EaseInOut;
        };

        UILabel label = winScreen.FindChild("StatsWindow").FindChild("Label").GetComponent<UILabel>();

        // With no campaign config, the label keeps the text it has in the prefab.
        if (Session.CurrentCampaignConfig != null) {
            label.text = Utils.LocalizeFormat("CampaignCompleted", Localization.Localize(Session.CurrentCampaignConfig.Campaign.ToString()));
        }

        if (Session.CurrentCampaignConfig != null && Session.CurrentCampaignConfig.IsEndlessEnabled()) {
            label.text += "\n" + Localization.Localize("EndlessModeUnlocked");
        }

        UIEventListener.Get(winScreen.FindChild("MainMenu").gameObject).onClick = delegate { Application.LoadLevel("MainMenu"); };
    }
}
