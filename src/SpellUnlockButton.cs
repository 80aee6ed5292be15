/*
 * An unlock-panel entry for one spell, built on DefaultUnlockButton. SetSpellKind names the button
 * and calls GetNewState. GetNewState reads the session player's level, max level and cost through
 * SetConfigs, picks an UnlockButtonState, and hands it to SetState, which rebuilds every visual
 * element. A click opens the small spell popup with GetNewState as its callback, so the button
 * refreshes after the popup closes. FindButton locates the button for a given spell among the
 * scene's objects.
 */
using System;
using UnityEngine;

public class SpellUnlockButton : DefaultUnlockButton
{
    internal SpellKind spellKind;
    internal SpellConfig spellConfig;
    private UILabel smallSpellDescr;
    
    /// <summary>
    /// Must be called before the state logic is meaningful. It sets initialized, uses the localized
    /// spell name as the caption and the raw kind as the object name, then computes the state.
    /// </summary>
    public void SetSpellKind(SpellKind spellKind) {
        initialized = true;
        this.spellKind = spellKind;
        buttonName.text = Localization.Localize(spellKind.ToString());
        transform.name = spellKind.ToString();
        GetNewState();
    }

    private void SetConfigs() {
        // A spell with no level entry counts as level 0.
        currentLevel = Session.sessionPlayer.HeroSpellLevel.ContainsKey(spellKind)
                           ? Session.sessionPlayer.HeroSpellLevel[spellKind].GetValue() : 0;
        currentHeroLevel = Session.sessionPlayer.CurrentHeroLevel;
        nextLevel = Session.sessionPlayer.GetNextUpgradeLevel(spellKind);

        maxLevel = SpellsSetup.GetMaxLevel(spellKind);
        // Unlocking endless mode removes the cap by using Int32.MaxValue. SetState then shows only
        // the current level instead of "level/max".
        if (Session.sessionPlayer.IsEndlessUnlocked()) {
            maxLevel = Int32.MaxValue;
        }

        spellConfig = SpellsSetup.GetSpellConfig(spellKind);

        // When the next level is past the cap, the cost becomes -1.
        if(nextLevel <= maxLevel)
        	upgradeCost = Session.sessionPlayer.GetNextSpellUpgradeCost(spellKind);
        else
        	upgradeCost = -1;
    }

    public void SetPositionIndex(int i) {
        // Lays buttons out in two columns 481 units apart, with a row every two indices, 148 units
        // apart. The integer i / 6 shifts the first six buttons 235 units left. For example, i = 3
        // gives (246, 7), while i = 7 gives (481, -289).
        transform.localPosition = new Vector3(481 * (i % 2) - 235 * (1 - i / 6), -148 * (i / 2) + 155, -30);
    }

    void Awake() {
        // The base class's ManualStart runs before the SpellDescr label is cached.
        ManualStart();
        smallSpellDescr = transform.FindChild("SpellDescr").GetComponent<UILabel>();
    }
    
    /// <summary>
    /// States are checked in order. Below the cap, full requirements, then gold, then whether the
    /// spell is already unlocked choose among Upgrade, Unlock and their NoMoney variants. Partly
    /// met requirements give LockedReqs, and none give LockedReqsAll. A zero maxLevel, or a current
    /// level above the cap, throws instead of setting a state.
    /// </summary>
    protected internal override void GetNewState() {
        SetConfigs();
        UnlockButtonState newState;
        if(maxLevel > 0)
        {
            if (currentLevel < maxLevel) {
                if (spellConfig.Reqs.Fits(Session.sessionPlayer)) {
                    if (Session.sessionPlayer.EnoughGold(upgradeCost)) {
                        if(Session.sessionPlayer.IsUnlocked(spellKind))
                            newState = UnlockButtonState.Upgrade;
                        else
                            newState = UnlockButtonState.Unlock;
                    } else if( Session.sessionPlayer.IsUnlocked(spellKind) ){
                        newState = UnlockButtonState.UpgradeNoMoney;
                    } else {
                        newState = UnlockButtonState.UnlockNoMoney;
                    }
                } else if (spellConfig.Reqs.FitsAtLeastOne(Session.sessionPlayer)) {
                    newState = UnlockButtonState.LockedReqs;
                } else {
                    newState = UnlockButtonState.LockedReqsAll;
                }
            } else {
                newState = UnlockButtonState.MaxLevel;
                if (maxLevel < currentLevel) {
                    throw new Exception("Spell already [ff0000]GREATER than max level: " + currentLevel + "/" + maxLevel + "[-]\n");
                }
            }
        }
        else {
            throw new Exception("Alarmo!!! maxlevel for " + spellKind + "==0! Pipec!");
        }
        SetState(newState);
    }

    /// <summary>
    /// First resets every shared visual to a default. The switch below then overrides per state.
    /// Visibility of the arrow and of the level is collected in two flags and applied at the end.
    /// </summary>
    void SetState(UnlockButtonState newUnlockButtonState) {
        unlockButtonState = newUnlockButtonState;
        icon.spriteName = Utils.GetSpriteName(spellKind, "icon90");

        bool arrowEnable = false;
        bool levelEnable = false;
        
        labelGold.color = NGUITools.ParseColor("F7C41A", 0);

        HeaderBg.color = NGUITools.ParseColor("00E4FF", 0);
        ButtonBackground.spriteName = "unlock-small-panel";

        if (maxLevel == Int32.MaxValue) {
            level.text = currentLevel.ToString();
        } else {
            level.text = currentLevel + "/" + maxLevel;
        }

        var spellDescr = new System.Text.StringBuilder(256);
        // The cast-cost line appears only for spells whose cast cost is not empty. The localized
        // format receives a newline and the cost.
        if (!spellConfig.CastCost.IsEmpty()) {
            spellDescr.Append(string.Format(Localization.Localize("CastCost"), "\n", spellConfig.CastCost));
        }
        smallSpellDescr.text = spellDescr.ToString();
        NGUITools.SetActive(smallSpellDescr.gameObject, true);

        labelGold.text = "[gold] " + upgradeCost;
        goldBuyLabel.text = "[gold] " + upgradeCost;
        reqsDescr.text = string.Empty;
        UIButtonScale bs = transform.GetComponent<UIButtonScale>();
        bs.enabled = false;

        price.localPosition = new Vector2(15, 0);
        price.localScale = new Vector2(1, 1);
        NGUITools.SetActive(price.gameObject, true);
        NGUITools.SetActive(PriceBuy.gameObject, false);

        NGUITools.SetActive(frame.gameObject, true);
        NGUITools.SetActive(frameBg.gameObject, true);
        NGUITools.SetActive(HeaderBg.gameObject, true);
        NGUITools.SetActive(buttonName.gameObject, true);
        NGUITools.SetActive(icon.gameObject, true);

        transform.collider.enabled = true;
        // Every state except LockedReqsAll re-enables the button. LockedReqsAll stays disabled
        // unless cheats are on.
        if (unlockButtonState != UnlockButtonState.LockedReqsAll) {
            Utils.SetEnabled(transform, true);
        }

        switch (unlockButtonState) {
            case UnlockButtonState.LockedReqsAll:
                ButtonBackground.spriteName = "unlock-small-panel-locked";
                if (!GlobalSetup.Cheats) {
                    Utils.SetEnabled(transform, false);
                }
                NGUITools.SetActive(price.gameObject, false);
                NGUITools.SetActive(smallSpellDescr.gameObject, false);
                NGUITools.SetActive(frame.gameObject, false);
                NGUITools.SetActive(frameBg.gameObject, false);
                NGUITools.SetActive(HeaderBg.gameObject, false);
                NGUITools.SetActive(buttonName.gameObject, false);
                NGUITools.SetActive(icon.gameObject, false);
                break;
            case UnlockButtonState.LockedReqs:
                // Hides the spell's identity behind a red header and an unknown icon. It shows the
                // requirements text and moves the price aside at half scale.
                HeaderBg.color = new Color(1, 0, 0, 0.6f);
                icon.spriteName = "unknown-unit";
                reqsDescr.text = string.Format(Localization.Localize("Requirements"),
                                               spellConfig.Reqs.ToString(Session.sessionPlayer));

                price.localPosition = new Vector2(-150, -43);
                price.localScale = new Vector2(0.5f, 0.5f);
                NGUITools.SetActive(smallSpellDescr.gameObject, false);
                break;
            // Both unlock states show the same visuals: the normal price is hidden and PriceBuy is
            // shown.
            case UnlockButtonState.UnlockNoMoney:
                bs.enabled = true;
                upgradeArrow.spriteName = "unlock-green";
                arrowEnable = true;
                NGUITools.SetActive(price.gameObject, false);
                NGUITools.SetActive(smallSpellDescr.gameObject, false);
                NGUITools.SetActive(PriceBuy.gameObject, true);
                break;
            case UnlockButtonState.Unlock:
                bs.enabled = true;
                upgradeArrow.spriteName = "unlock-green";
                arrowEnable = true;
                NGUITools.SetActive(price.gameObject, false);
                NGUITools.SetActive(smallSpellDescr.gameObject, false);
                NGUITools.SetActive(PriceBuy.gameObject, true);
                break;
            case UnlockButtonState.UpgradeNoMoney:
                levelEnable = true;
                bs.enabled = true;
                upgradeArrow.spriteName = "upgrade-green";
                arrowEnable = true;
                break;
            case UnlockButtonState.Upgrade:
                levelEnable = true;
                arrowEnable = true;
                upgradeArrow.spriteName = "upgrade-green";
                bs.enabled = true;
                break;
            case UnlockButtonState.MaxLevel:
                // Shows the level in yellow with a max-level message, and hides the price.
                HeaderBg.color = NGUITools.ParseColor("FFBD44", 0);
                reqsDescr.text = string.Format(Localization.Localize("SpellAlreadyMaxLevel"), maxLevel);
                level.color = new Color(1, 1, 0);
                levelEnable = true;
                NGUITools.SetActive(price.gameObject, false);
                break;
        }
        NGUITools.SetActive(upgradeArrow.gameObject, arrowEnable);
        NGUITools.SetActive(levelObject, levelEnable);
    }

    protected override void Activate(GameObject go) {
        // GetNewState is passed as the popup's callback, so the button's state is recomputed after
        // the popup closes.
        GuiBase.ShowSmallSpellPopup(transform, spellKind, Session.sessionPlayer,
            new System.Action(GetNewState));
    }

    /// <summary>
    /// Scans every SpellUnlockButton that Unity finds in the scene and returns the first one
    /// matching the spell, or null when none matches.
    /// </summary>
    public static SpellUnlockButton FindButton(SpellKind spellKind1) {
        foreach (var button in FindObjectsOfType(typeof (SpellUnlockButton))) {
            if (((SpellUnlockButton) button).spellKind == spellKind1) {
                return (SpellUnlockButton) button;
            }
        }
        return null;
    }


}
