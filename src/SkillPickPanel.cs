/*
 * Shows the hero's level-up skill choice. A panel builds one SkillUpgradeButton per upgradable
 * skill that the UI shows, lets the player spend skill points, and closes when points run out or
 * the close control is clicked. The caller sets the session player with SetSessionPlayer and then
 * calls ManualStart. ManualStart either plays an intro (particles, a bouncing header and a
 * zoom-in) or goes straight to EnableButtons, which always rebuilds the buttons through DrawSkills
 * before enabling them. Buttons call back into ReDrawSkills, Disable and Terminate as points are
 * spent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SkillPickPanel : MonoBehaviour
{
    public GameObject LevelUpParticlesMeshPrefab;
    public UIButton shareButton;
    public UIButton skillsButton;
    public GameObject skillUpgradeButtonPrefab;
    private SessionPlayer sessionPlayer;
    private Transform innerPanel;
    private UILabel panelName;
    private UILabel levelLabel;
    private UILabel skillLabel;
    /// <summary>
    /// Static, so one effect instance is shared across all panels; ShowLevelUpParticles and
    /// Terminate destroy the existing one.
    /// </summary>
    private static GameObject levelUpParticles;
    /// <summary>
    /// Filled by DrawSkills and emptied by TerminateChildren, so after Terminate it holds no
    /// buttons.
    /// </summary>
    internal List<SkillUpgradeButton> skillUpgradeButtons = new List<SkillUpgradeButton>();

    /// <summary>
    /// SetSessionPlayer must come first, because the button callbacks, DrawSkills and the share
    /// handler all read sessionPlayer.
    /// </summary>
    internal void ManualStart(bool withParticles)
    {
        base.transform.localPosition = new Vector3(0f, 0f, -60f);
        this.innerPanel = base.transform.FindChild("InnerPanel");
        this.panelName = base.transform.FindChild("Header").FindChild("Name").GetComponent<UILabel>();
        this.levelLabel = this.innerPanel.FindChild("Footer").FindChild("Level").GetComponent<UILabel>();
        this.skillLabel = this.innerPanel.FindChild("Footer").FindChild("SkillPoints").GetComponent<UILabel>();
        UIEventListener.Get(this.innerPanel.FindChild("Close").gameObject).onClick = delegate (GameObject a) {
            this.Terminate();
        };
        // Without a local hero there is nothing to level up or attach particles to, so the panel
        // closes at once.
        if (The.Players.Local.Hero == null)
        {
            this.Terminate();
        }
        else
        {
            if (withParticles)
            {
                NGUITools.SetActive(base.transform.FindChild("Header").gameObject, true);
                this.ShowLevelUpParticles();
                // A fade from 0 to 0 over one second keeps the inner panel hidden while the header
                // animates. Its onFinished acts as a one-second delay before the real reveal.
                TweenAlpha alpha = TweenAlpha.Begin(this.innerPanel.gameObject, 1f, 0f);
                alpha.from = 0f;
                alpha.onFinished = delegate (UITweener a) {
                    // The panel starts at scale 12 and eases to 1 over 0.5 s while fading in.
                    // Buttons are enabled only when this scale tween ends, so they cannot be
                    // clicked mid-animation.
                    this.innerPanel.localScale = new Vector3(12f, 12f, 12f);
                    TweenAlpha alpha2 = TweenAlpha.Begin(this.innerPanel.gameObject, 0.5f, 1f);
                    alpha2.from = 0f;
                    TweenScale scale = TweenScale.Begin(this.innerPanel.gameObject, 0.5f, new Vector3(1f, 1f, 1f));
                    scale.method = UITweener.Method.EaseIn;
                    scale.onFinished = delegate (UITweener tween) {
                        this.EnableButtons();
                    };
                };
                TweenAlpha alpha3 = TweenAlpha.Begin(this.panelName.transform.parent.gameObject, 1f, 1f);
                alpha3.from = 0f;
                // The header starts at the panel origin and bounces up to y = 270 over one second
                // while fading in.
                this.panelName.transform.parent.transform.localPosition = new Vector3(0f, 0f, 0f);
                TweenPosition position = TweenPosition.Begin(this.panelName.transform.parent.gameObject, 1f, new Vector3(0f, 270f, 0f));
                position.from = new Vector3(0f, 0f, 0f);
                position.method = UITweener.Method.BounceIn;
            }
            else
            {
                NGUITools.SetActive(base.transform.FindChild("Header").gameObject, false);
                this.EnableButtons();
            }
            UIEventListener.Get(this.skillsButton.gameObject).onClick = delegate (GameObject a) {
                GuiBase.OpenSkillInfoPopup(base.transform, this.sessionPlayer, null);
            };
            if (this.shareButton != null)
            {
                // Sharing is wired only when an integration service exists and reports that it can
                // share; otherwise the share button is shown disabled. The level is read at click
                // time.
                if ((Session.IntegrationService != null) && Session.IntegrationService.CanShare())
                {
                    UIEventListener.Get(this.shareButton.gameObject).onClick = delegate (GameObject a1) {
                        Session.IntegrationService.ShareLevelUp(this.sessionPlayer.HeroLevel[this.sessionPlayer.HeroMonster].GetValue());
                    };
                }
                else
                {
                    Utils.SetEnabled(this.shareButton.transform, false);
                }
            }
        }
    }

    /// <summary>
    /// Parents the effect to the local hero at its origin so it follows the hero. When the child
    /// TweenScale ends, it destroys whatever the static field holds.
    /// </summary>
    public void ShowLevelUpParticles()
    {
        if (levelUpParticles != null)
        {
            UnityEngine.Object.Destroy(levelUpParticles);
        }
        levelUpParticles = UnityEngine.Object.Instantiate(this.LevelUpParticlesMeshPrefab) as GameObject;
        levelUpParticles.transform.parent = The.Players.Local.Hero.transform;
        levelUpParticles.transform.localPosition = new Vector3(0f, 0f, 0f);
        levelUpParticles.GetComponentInChildren<TweenScale>().onFinished = delegate (UITweener a) {
            UnityEngine.Object.Destroy(levelUpParticles);
        };
    }

    public void SetSessionPlayer(SessionPlayer sessionPlayer1)
    {
        this.sessionPlayer = sessionPlayer1;
    }

    /// <summary>
    /// Rebuilds the buttons from scratch. Old buttons are destroyed with zero delay, the labels are
    /// refreshed, and a disabled button is created for each upgradable skill that ExpSetup.ShowInUI
    /// accepts.
    /// </summary>
    internal void DrawSkills()
    {
        this.TerminateChildren(null, 0f);
        this.levelLabel.text = this.sessionPlayer.HeroLevel[this.sessionPlayer.HeroMonster].GetValue().ToString();
        this.skillLabel.text = this.sessionPlayer.SkillPoints[this.sessionPlayer.HeroMonster].GetValue().ToString();
        int buttonCount = 0;
        foreach (SkillKind skillKind in this.sessionPlayer.GetSkillsForUpgrade())
        {
            if (ExpSetup.ShowInUI(this.sessionPlayer, skillKind))
            {
                SkillUpgradeButton upgradeButton = NGUITools.AddChild(this.innerPanel.gameObject, this.skillUpgradeButtonPrefab).GetComponent<SkillUpgradeButton>();
                upgradeButton.SetSessionPlayer(this.sessionPlayer);
                upgradeButton.SetPanel(this);
                // buttonCount counts only the shown skills, so slot indexes stay contiguous.
                upgradeButton.SetPositionIndex(buttonCount);
                upgradeButton.SetSkillKind(skillKind);
                this.skillUpgradeButtons.Add(upgradeButton);
                upgradeButton.Disable();
                buttonCount++;
            }
        }
        // With no shown upgradable skill, the pick panel closes and the skill info popup opens
        // instead.
        if (buttonCount == 0)
        {
            this.Terminate();
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<SkillKind, SkillConfig> pair in ExpSetup.GetSkillsForCampaign(this.sessionPlayer.CurrentCampaign))
            {
                if (ExpSetup.ShowInUI(this.sessionPlayer, pair.Key))
                {
                    SkillKind key = pair.Key;
                    int level = (int) this.sessionPlayer.CurrentHeroSkillLevel[key];
                    int maxLevel = ExpSetup.GetSkillConfig(this.sessionPlayer.CurrentCampaign, key).MaxLevel;
                    builder.AppendLine(string.Concat(new object[] { level, "/", maxLevel, " [00FFFF]", Localization.Localize(key.ToString()), "[-] - ", Localization.Localize("HeroStat" + key) }));
                }
            }
            GuiBase.OpenSkillInfoPopup(base.transform, this.sessionPlayer, null);
        }
    }

    /// <summary>
    /// Used after a point is spent while points remain. EnableButtons then rebuilds the whole list
    /// through DrawSkills.
    /// </summary>
    internal void ReDrawSkills()
    {
        this.levelLabel.text = this.sessionPlayer.HeroLevel[this.sessionPlayer.HeroMonster].GetValue().ToString();
        this.skillLabel.text = this.sessionPlayer.SkillPoints[this.sessionPlayer.HeroMonster].GetValue().ToString();
        foreach (SkillUpgradeButton button in this.skillUpgradeButtons)
        {
            button.SetSkillInfo();
        }
        this.EnableButtons();
    }

    /// <summary>
    /// Enable takes effect only for skills below max level while points remain; the other buttons
    /// stay dimmed and cannot be clicked.
    /// </summary>
    private void EnableButtons()
    {
        this.DrawSkills();
        foreach (SkillUpgradeButton button in this.skillUpgradeButtons)
        {
            button.Enable();
        }
    }

    public void Disable(SkillUpgradeButton pickedUpgradeButton)
    {
        foreach (SkillUpgradeButton button in this.skillUpgradeButtons)
        {
            if (button != pickedUpgradeButton)
            {
                button.Disable();
            }
        }
    }

    /// <summary>
    /// The picked button is skipped because it animates and destroys itself. The list is cleared in
    /// either case.
    /// </summary>
    private void TerminateChildren(SkillUpgradeButton pickedUpgradeButton, float hideTime)
    {
        foreach (SkillUpgradeButton button in this.skillUpgradeButtons)
        {
            if (button != pickedUpgradeButton)
            {
                button.TerminateDown(hideTime);
            }
        }
        this.skillUpgradeButtons.Clear();
    }

    /// <summary>
    /// Closes with no picked button and zero delay, so the panel object is destroyed at the end of
    /// the current frame.
    /// </summary>
    public void Terminate()
    {
        if (levelUpParticles != null)
        {
            UnityEngine.Object.Destroy(levelUpParticles);
        }
        this.Terminate(null, 0f);
    }

    /// <summary>
    /// Outside network games this pops the game logic pause. Everything fades over 0.3 s, and the
    /// panel is destroyed after terminateTime, e.g. 0.7 s from TerminateUp so the picked button's
    /// animation can finish. The previous music is then restored.
    /// </summary>
    public void Terminate(SkillUpgradeButton pickedUpgradeButton, float terminateTime)
    {
        if ((Session.GameType != GameType.Network) && (The.gameLogic != null))
        {
            The.gameLogic.PopPause();
        }
        TweenAlpha.Begin(base.gameObject, 0.3f, 0f);
        TweenAlpha.Begin(this.innerPanel.gameObject, 0.3f, 0f);
        this.TerminateChildren(pickedUpgradeButton, 0.3f);
        UnityEngine.Object.Destroy(base.gameObject, terminateTime);
        Music.RestorePrevious();
    }
}
