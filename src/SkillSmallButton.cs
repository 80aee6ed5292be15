/*
 * Displays one skill as a read-only tile in a four-column grid: its icon, localized name and
 * description, level as current/max, and current skill value. SetSessionPlayer must come before
 * SetSkillKind, because SetSkillInfo reads the session player.
 */
using UnityEngine;

public class SkillSmallButton : MonoBehaviour
{
    private SkillKind skillKind;
    public UILabel Changes;
    public UILabel Descr;
    public UILabel Lvl;
    public UILabel Name;
    public UITexture Texture;
    private SessionPlayer sessionPlayer;
    private int currentLevel;
    private int maxLevel;

    public void SetSkillKind(SkillKind kind)
    {
        this.skillKind = kind;
        this.SetSkillInfo();
    }

    /// <summary>
    /// If the campaign has no config for the skill, only the icon is set and an error is logged;
    /// the labels keep their old text.
    /// </summary>
    internal void SetSkillInfo()
    {
        this.Texture.mainTexture = PrefabLibrary.GetFace(this.skillKind.ToString());
        SkillConfig skillConfig = ExpSetup.GetSkillConfig(this.sessionPlayer.CurrentCampaign, this.skillKind);
        if (skillConfig == null)
        {
            Debug.LogError("No such skill " + this.skillKind + " for campaign: " + this.sessionPlayer.CurrentCampaign);
        }
        else
        {
            this.maxLevel = skillConfig.MaxLevel;
            this.Descr.text = Localization.Localize("HeroStat" + this.skillKind);
            this.Name.text = Localization.Localize(this.skillKind.ToString());
            this.currentLevel = (int) this.sessionPlayer.CurrentHeroSkillLevel[this.skillKind];
            this.Lvl.text = this.currentLevel + "/" + this.maxLevel;
            // The level chooses the NGUI state: at or above max gives Hover, above zero gives
            // Normal, and zero gives Press.
            if (this.currentLevel >= this.maxLevel)
            {
                this.SetMaxDesign();
            }
            else if (this.currentLevel > 0)
            {
                this.SetDefaultDesign();
            }
            else
            {
                this.SetNotUpgradedDesign();
            }
        }
    }

    private void SetMaxDesign()
    {
        // {0:0.##} prints at most two decimals and drops trailing zeros: 1.5 prints as 1.5, 2.0 as
        // 2, and 1.234 as 1.23.
        this.Changes.text = string.Format("{0:0.##}", this.sessionPlayer.GetSkillValue(this.skillKind, 0));
        Utils.SetState(base.transform, Utils.NguiButtonState.Hover);
    }

    private void SetDefaultDesign()
    {
        this.Changes.text = string.Format("{0:0.##}", this.sessionPlayer.GetSkillValue(this.skillKind, 0));
        Utils.SetState(base.transform, Utils.NguiButtonState.Normal);
    }

    private void SetNotUpgradedDesign()
    {
        this.Changes.text = string.Format("{0:0.##}", this.sessionPlayer.GetSkillValue(this.skillKind, 0));
        Utils.SetState(base.transform, Utils.NguiButtonState.Press);
    }

    public void SetPositionIndex(int i)
    {
        // Four columns 240 apart, at x = -360, -120, 120 and 360, with rows stepping down 320 from
        // y = 135. Index 5 is column 1, row 1, at (-120, -185).
        int column = i % 4;
        int row = (i - column) / 4;
        base.transform.localPosition = new Vector3((float) ((column * 240) - 360), (float) ((-row * 320) + 135), -10f);
    }

    public void SetSessionPlayer(SessionPlayer player)
    {
        this.sessionPlayer = player;
    }
}
