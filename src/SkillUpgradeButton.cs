/*
 * Represents one skill the player can raise on the level-up panel. The panel sets the session
 * player, itself and a position, then the skill kind, which fills the labels and picks one of
 * three looks: maxed, upgradable or no points left. Activate spends a point and saves. It then
 * either has the panel redraw all buttons or, when points are gone, flies this button away and
 * closes the panel.
 */
using System;
using UnityEngine;

public class SkillUpgradeButton : MonoBehaviour
{
    private SkillKind skillKind;
    public UILabel Changes;
    public UILabel Descr;
    public UILabel Lvl;
    public GameObject LvlUpSprite;
    public UILabel Name;
    public UITexture Texture;
    private SessionPlayer sessionPlayer;
    private SkillPickPanel skillPickPanel;
    private int currentLevel;
    private int maxLevel;

    public void SetSkillKind(SkillKind kind)
    {
        this.skillKind = kind;
        this.SetSkillInfo();
    }

    /// <summary>
    /// currentLevel is read before the config check, so it is set even when the config is missing
    /// and the labels stay unchanged.
    /// </summary>
    internal void SetSkillInfo()
    {
        this.Texture.mainTexture = PrefabLibrary.GetFace(this.skillKind.ToString());
        this.currentLevel = (int) this.sessionPlayer.CurrentHeroSkillLevel[this.skillKind];
        SkillConfig skillConfig = ExpSetup.GetSkillConfig(this.sessionPlayer.CurrentCampaign, this.skillKind);
        if (skillConfig == null)
        {
            Debug.LogError("No such skill " + this.skillKind + " for campaign: " + this.sessionPlayer.CurrentCampaign);
        }
        else
        {
            this.maxLevel = skillConfig.MaxLevel;
            this.Name.text = Localization.Localize(this.skillKind.ToString());
            this.Descr.text = Localization.Localize("HeroStat" + this.skillKind);
            if (this.currentLevel >= this.maxLevel)
            {
                this.SetMaxDesign();
            }
            else if (this.sessionPlayer.CurrentSkillPoints > 0)
            {
                this.SetDefaultDesign();
            }
            else
            {
                this.SetNoPointsDesign();
            }
        }
    }

    private void SetMaxDesign()
    {
        NGUITools.SetActive(this.LvlUpSprite, false);
        this.Changes.text = "[FFFF00]" + this.sessionPlayer.GetSkillValue(this.skillKind, 0) + "[-]";
        this.Lvl.text = "[star] [FFFF00]" + this.currentLevel + "/" + this.maxLevel + "[-] [star]";
        // With the collider off, a maxed skill cannot be clicked again.
        base.transform.collider.enabled = false;
        this.Name.color = new Color(1f, 1f, 0f);
    }

    private void SetDefaultDesign()
    {
        NGUITools.SetActive(this.LvlUpSprite, true);
        // Rounded percent change from GetSkillValue(kind, 0) to GetSkillValue(kind, 1). Values 10
        // and 12 give (12 - 10) / 10 * 100 = 20, shown as +20%; values 10 and 8 give -20%, which
        // already carries its sign.
        float changePercent = Mathf.Round(((this.sessionPlayer.GetSkillValue(this.skillKind, 1) - this.sessionPlayer.GetSkillValue(this.skillKind, 0)) / this.sessionPlayer.GetSkillValue(this.skillKind, 0)) * 100f);
        if (changePercent > 0f)
        {
            this.Changes.text = "+" + changePercent + "%";
        }
        else
        {
            this.Changes.text = string.Empty + changePercent + "%";
        }
        this.Lvl.text = this.currentLevel + "/" + this.maxLevel;
        base.transform.collider.enabled = true;
    }

    private void SetNoPointsDesign()
    {
        NGUITools.SetActive(this.LvlUpSprite, false);
        // Same percentage in red, with a red level and the collider off, since no point can be
        // spent.
        float changePercent = Mathf.Round(((this.sessionPlayer.GetSkillValue(this.skillKind, 1) - this.sessionPlayer.GetSkillValue(this.skillKind, 0)) / this.sessionPlayer.GetSkillValue(this.skillKind, 0)) * 100f);
        if (changePercent > 0f)
        {
            this.Changes.text = "[FF0000]+" + changePercent + "%[-]";
        }
        else
        {
            this.Changes.text = "[FF0000]" + changePercent + "%[-]";
        }
        this.Lvl.text = this.currentLevel + "/" + this.maxLevel;
        this.Lvl.color = new Color(1f, 0f, 0f);
        base.transform.collider.enabled = false;
    }

    public void Activate(GameObject go)
    {
        // Spends a point and saves at once, then re-reads the level. The collider is turned off
        // right away so a second click cannot spend another point before the panel reacts.
        this.sessionPlayer.UpgradeSkill(this.skillKind);
        Session.SoftSave();
        this.currentLevel = (int) this.sessionPlayer.CurrentHeroSkillLevel[this.skillKind];
        SkillConfig skillConfig = ExpSetup.GetSkillConfig(this.sessionPlayer.CurrentCampaign, this.skillKind);
        if (skillConfig == null)
        {
            Debug.LogError("No such skill " + this.skillKind + " for campaign: " + this.sessionPlayer.CurrentCampaign);
        }
        else
        {
            this.maxLevel = skillConfig.MaxLevel;
            this.Changes.text = "[FFFF00]" + this.sessionPlayer.GetSkillValue(this.skillKind, 0) + "[-]";
            this.Lvl.text = "[FFFF00]" + this.currentLevel + "[-]/" + this.maxLevel;
            base.transform.collider.enabled = false;
            // With points left, the panel rebuilds every button, this one included. Otherwise this
            // button flies off and the panel closes over 0.7 s.
            if (this.sessionPlayer.CurrentSkillPoints > 0)
            {
                this.skillPickPanel.ReDrawSkills();
            }
            else
            {
                this.TerminateUp();
                this.skillPickPanel.Disable(this);
            }
        }
    }

    public void SetPositionIndex(int i)
    {
        // Three slots on one row at x = -300, 0 and 300; index 3 maps back to -300.
        base.transform.localPosition = new Vector3((float) ((300 * (i % 3)) - 300), 0f, -10f);
    }

    public void SetSessionPlayer(SessionPlayer player)
    {
        this.sessionPlayer = player;
    }

    public void SetPanel(SkillPickPanel panel)
    {
        this.skillPickPanel = panel;
    }

    /// <summary>
    /// Grows the level label, moves the button 100 up and lowers its z by 100, fades it and
    /// destroys it after 0.7 s. Passing itself to Terminate stops the panel from fading it out with
    /// the others.
    /// </summary>
    public void TerminateUp()
    {
        TweenScale.Begin(this.Lvl.gameObject, 0.7f, new Vector3(40f, 40f, 0f));
        TweenPosition.Begin(base.gameObject, 0.7f, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y + 100f, base.transform.localPosition.z - 100f));
        TweenAlpha.Begin(base.gameObject, 0.7f, 0f);
        UnityEngine.Object.Destroy(base.gameObject, 0.7f);
        this.skillPickPanel.Terminate(this, 0.7f);
    }

    public void TerminateDown(float terminateTime)
    {
        TweenAlpha.Begin(base.gameObject, terminateTime, 0f);
        UnityEngine.Object.Destroy(base.gameObject, terminateTime);
    }

    public void Disable()
    {
        // A zero duration applies alpha 0.7 at once.
        TweenAlpha.Begin(base.gameObject, 0f, 0.7f);
        base.transform.collider.enabled = false;
    }

    public void Enable()
    {
        // Only skills below max level, with points remaining, become opaque and clickable.
        if ((this.currentLevel < this.maxLevel) && (this.sessionPlayer.CurrentSkillPoints > 0))
        {
            TweenAlpha.Begin(base.gameObject, 0.3f, 1f);
            base.transform.collider.enabled = true;
        }
    }
}
