/*
 * Fills the inherited small popup for one spell: its unlock or upgrade state, its costs, two
 * action buttons and a per-level stats comparison. SetSpellKind stores the spell and runs
 * UpdatePopupContents. That method calls GetButtonState, which loads levels and configs through
 * SetConfigs. It then calls SetPopupDescription, which computes the cost and the comparison text.
 * Finally it chooses the header, button texts and styles and passes everything to SetContents.
 * BuyForGold and BuyForRubies re-evaluate the state, try the upgrade, save, refresh the popup, and
 * then either show a share popup after a first unlock or update the dependent buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SmallSpellPopup : DefaultSmallPopup
{
    SpellKind spellKind;
    SpellConfig spellConfig;
    SpellLevelConfig spellLevelConfig;
    SpellLevelConfig spellCurrentLevelConfig;
    SpellPrefabConfig spellPrefabConfig;
    Spell spell;

    internal void SetSpellKind(SpellKind kind)
    {
        spellKind = kind;
        UpdatePopupContents();
    }

    /// <summary>
    /// Sorts the player into one state, checked in this order: at or past max level; all
    /// requirements met, where gold and whether the spell is unlocked pick one of four states; some
    /// requirements met; none met. upgradeCost here is the value SetPopupDescription stored on its
    /// last run. A max level of zero or less throws, and so does a current level above max.
    /// </summary>
    void GetButtonState()
    {
        SetConfigs();

        if (maxLevel > 0)
        {
            if (currentLevel < maxLevel)
            {
                if (spellConfig.Reqs.Fits(localPlayer))
                {
                    if (localPlayer.EnoughGold(upgradeCost))
                    {
                        if (localPlayer.IsUnlocked(spellKind))
                        {
                            unlockButtonState = UnlockButtonState.Upgrade;
                        }
                        else
                        {
                            unlockButtonState = UnlockButtonState.Unlock;
                        }
                    }
                    else
                    {
                        if (localPlayer.IsUnlocked(spellKind))
                        {
                            unlockButtonState = UnlockButtonState.UpgradeNoMoney;
                        }
                        else
                        {
                            unlockButtonState = UnlockButtonState.UnlockNoMoney;
                        }
                    }
                }
                else if (spellConfig.Reqs.FitsAtLeastOne(localPlayer))
                {
                    unlockButtonState = UnlockButtonState.LockedReqs;
                }
                else
                {
                    unlockButtonState = UnlockButtonState.LockedReqsAll;
                }
            }
            else
            {
                unlockButtonState = UnlockButtonState.MaxLevel;
                if (maxLevel < currentLevel)
                {
                    throw new Exception("Spell already [ff0000]GREATER than max level: " + currentLevel + "/" + maxLevel +
                                        "[-]\n");
                }
            }
        }
        else
        {
            throw new Exception("Alarmo!!! maxlevel for " + spellKind + "==0! Pipec!");
        }
    }

    void SetConfigs()
    {
        // A spell with no entry in the level map counts as level 0.
        currentLevel = localPlayer.HeroSpellLevel.ContainsKey(spellKind) ? localPlayer.HeroSpellLevel[spellKind].GetValue() : 0;
        currentHeroLevel = localPlayer.CurrentHeroLevel;
        nextLevel = localPlayer.GetNextUpgradeLevel(spellKind);
        maxLevel = SpellsSetup.GetMaxLevel(spellKind);
        // In endless mode the cap becomes Int32.MaxValue, and the upgrade header switch below then
        // uses the endless wording.
        if (localPlayer.IsEndlessUnlocked())
        {
            maxLevel = Int32.MaxValue;
        }

        spellConfig = SpellsSetup.GetSpellConfig(spellKind);
        spellPrefabConfig = PrefabLibrary.GetSpellPrefabConfig(spellKind, true);
        spell = spellPrefabConfig.GetComponent<Spell>();
    }

    void UpdatePopupContents()
    {
        Debug.Log("Activate!!");

        GetButtonState();

        SetPopupDescription();

        // The ruby price is derived from the gold cost that SetPopupDescription just computed.
        var upgradeCostToRubies = IntegrationService.GetGoldCostInRubies(upgradeCost);

        var header = Localization.Localize(spellKind.ToString());

        var upgradeText = string.Format(Localization.Localize("Upgrade"), upgradeCost);

        var upgradeForRubyText = string.Format(Localization.Localize("UpgradeForRuby"), upgradeCostToRubies);

        // Both action buttons get the same style. LockedReqsAll and MaxLevel map to Removed, which
        // makes SetButtonColor destroy both button objects. LockedReqs gets Red, which keeps the
        // buttons visible but without colliders. The no-money states stay Green, so a gold click
        // can lead to the payment window.
        var unlockButtonType = SmallPopupButton.ButtonType.Red;
        switch (unlockButtonState)
        {
            case UnlockButtonState.LockedReqsAll:
                unlockButtonType = SmallPopupButton.ButtonType.Removed;
                break;
            case UnlockButtonState.LockedReqs:
                unlockButtonType = SmallPopupButton.ButtonType.Red;
                break;
            case UnlockButtonState.Unlock:
                unlockButtonType = SmallPopupButton.ButtonType.Green;
                break;
            case UnlockButtonState.Upgrade:
                unlockButtonType = SmallPopupButton.ButtonType.Green;
                break;
            case UnlockButtonState.MaxLevel:
                unlockButtonType = SmallPopupButton.ButtonType.Removed;
                header = string.Format(Localization.Localize("SpellMaxLevel"), Localization.Localize(spellKind.ToString()), maxLevel);
                break;
            case UnlockButtonState.UpgradeNoMoney:
                unlockButtonType = SmallPopupButton.ButtonType.Green;
                break;
            case UnlockButtonState.UnlockNoMoney:
                unlockButtonType = SmallPopupButton.ButtonType.Green;
                break;
        }

        // These two switches refine the texts by state. Upgrade states show the current, next and
        // max level, or only current and next when endless. Unlock states switch both button texts
        // and the header to unlock wording. Every other state keeps the header set above: the
        // max-level text for MaxLevel, the plain localized spell name for the rest.
        switch (unlockButtonState)
        {
            case UnlockButtonState.Upgrade:
            case UnlockButtonState.UpgradeNoMoney:
                if (maxLevel < Int32.MaxValue)
                {
                    header = string.Format(Localization.Localize("UpgradeSpell"), Localization.Localize(spellKind.ToString()), currentLevel, nextLevel, maxLevel);
                }
                else
                {
                    header = string.Format(Localization.Localize("UpgradeSpellEndless"), Localization.Localize(spellKind.ToString()), currentLevel, nextLevel);
                }
                break;
        }

        switch (unlockButtonState)
        {
            case UnlockButtonState.Unlock:
            case UnlockButtonState.UnlockNoMoney:
                upgradeText = string.Format(Localization.Localize("Unlock"), upgradeCost);
                upgradeForRubyText = string.Format(Localization.Localize("UnlockForRuby"), upgradeCostToRubies);
                header = string.Format(Localization.Localize("UnlockingSpell"), Localization.Localize(spellKind.ToString()));
                break;
        }

        // Handlers are reassigned on every refresh, replacing earlier ones.
        UIEventListener.Get(buttonUpgradeRuby).onClick = BuyForRubies;
        UIEventListener.Get(buttonUpgrade).onClick = BuyForGold;

        var uiLabel = buttonUpgradeRuby.transform.FindChild("ButtonLabel").GetComponent<UILabel>();
        uiLabel.text = string.Format(upgradeForRubyText, upgradeCostToRubies);
        SmallPopupButton.SetButtonColor(unlockButtonType, uiLabel, buttonUpgradeRuby.transform.FindChild("ButtonBg").GetComponent<UISprite>(), buttonUpgradeRuby.transform);

        var uiLabel2 = buttonUpgrade.transform.FindChild("ButtonLabel").GetComponent<UILabel>();
        uiLabel2.text = upgradeText;
        SmallPopupButton.SetButtonColor(unlockButtonType, uiLabel2, buttonUpgrade.transform.FindChild("ButtonBg").GetComponent<UISprite>(), buttonUpgrade.transform);

        // The two description columns are the spell's general config text and the level comparison
        // built by SetPopupDescription.
        SetContents(
            header,
            Utils.GetSpriteName(spellKind, "icon90"),
            Localization.Localize(spellKind.ToString()),
            Localization.Localize(spellKind + "_Desc"),
            new[]
            {
                spellConfig.ToPopup(localPlayer),
                popupDescr
            });
    }

    /// <summary>
    /// The state is recomputed first, so the decision uses the player's current gold and level.
    /// When gold is short, the payment window receives UpdatePopupContents and a retry of this same
    /// method as its callbacks.
    /// </summary>
    void BuyForGold(GameObject go)
    {
        GetButtonState();

        var needMoreGold = false;
        switch (unlockButtonState)
        {
            case UnlockButtonState.UpgradeNoMoney:
            case UnlockButtonState.UnlockNoMoney:
                needMoreGold = true;
                break;
        }

        if (needMoreGold)
        {
            GuiBase.OpenGoldPaymentWindow(transform, upgradeCost, "YouNeedMoreGoldDescr2", UpdatePopupContents,
                () => BuyForGold(go));
            return;
        }

        // The second argument is 0 here, while BuyForRubies passes the ruby price. The popup is
        // refreshed before currentLevel is read, so currentLevel holds the new level, and 1 means
        // the spell was just unlocked.
        if (localPlayer.UpgradeSpell(spellKind, 0))
        {
            Session.SaveToServer();
            RunSuccessParticles(buttonUpgrade);
            UpdatePopupContents();
            if (currentLevel == 1)
            {
                // For a first unlock, dependencies are updated when the share popup closes,
                // through its onClose handler.
                ShowSharePopup();
            }
            else
            {
                DefaultUnlockButton.UpdateDependenciesGeneric(spellKind, currentLevel);
            }
        }
        else
        {
            // Called without buttons, so when The.ui exists this shows as a centred message rather
            // than a popup.
            SmallPopup.CallSmallPopup(transform, Localization.Localize("CannotUpgrade"),
                                      Utils.GetSpriteName(spellKind, "icon90"), String.Empty,
                                      String.Format(Localization.Localize("CannotUpgradeSpell"),
                                                    Localization.Localize(spellKind.ToString())));
        }
    }

    void BuyForRubies(GameObject go)
    {
        // The ruby price comes from upgradeCost as set by the last refresh. If UpgradeSpell fails,
        // the generic payment window opens and refreshes the popup afterwards.
        GetButtonState();

        var up = IntegrationService.GetGoldCostInRubies(upgradeCost);
        if (localPlayer.UpgradeSpell(spellKind, up))
        {
            Session.SaveToServer();
            RunSuccessParticles(buttonUpgradeRuby);
            UpdatePopupContents();
            if (currentLevel == 1)
            {
                ShowSharePopup();
            }
            else
            {
                DefaultUnlockButton.UpdateDependenciesGeneric(spellKind, currentLevel);
            }
        }
        else
        {
            GuiBase.OpenPaymentWindow(transform, UpdatePopupContents);
        }
    }

    /// <summary>
    /// Builds popupDescr with one line per stat. For an unlocked spell, each line shows the current
    /// value and, if the next level differs, the new value in yellow. Numeric values also get the
    /// signed difference rounded to 3 decimals. Example: current "1.5" and next "2" append "
    /// [right] [ffff00]2[-] [008800](+0.5)[-]".
    /// </summary>
    void SetPopupDescription()
    {
        popupDescr = String.Empty;

        // spellCurrentLevelConfig is only refreshed for an unlocked spell. At level 0 it keeps
        // whatever an earlier call stored, starting from null.
        if (currentLevel > 0)
        {
            spellCurrentLevelConfig = SpellsSetup.GetSpellLevelConfig(spellKind, localPlayer.HeroMonster, currentLevel,
                                                       localPlayer.CurrentHeroLevel);
        }
        // Both branches load the next-level config. Only a level past the cap sets the cost to -1.
        if (nextLevel <= maxLevel)
        {
            spellLevelConfig = SpellsSetup.GetSpellLevelConfig(spellKind, localPlayer.HeroMonster, nextLevel,
                                                       localPlayer.CurrentHeroLevel);
            upgradeCost = localPlayer.GetNextSpellUpgradeCost(spellKind);
        }
        else
        {
            spellLevelConfig = SpellsSetup.GetSpellLevelConfig(spellKind, localPlayer.HeroMonster, nextLevel,
                                                       localPlayer.CurrentHeroLevel);
            upgradeCost = -1;
        }

        List<KeyValuePair<string, string>> currentLevelList = null;
        List<KeyValuePair<string, string>> upLevelList = null;

        if (spellCurrentLevelConfig != null)
        {
            currentLevelList = spell.ToPopup(spellCurrentLevelConfig, spellKind);
        }
        if (spellLevelConfig != null)
        {
            upLevelList = spell.ToPopup(spellLevelConfig, spellKind);
        }

        // The row count follows the current-level list when there is one, otherwise the next-level
        // list. Rows of the two lists are paired by index.
        var stringCount = (currentLevelList != null) ? currentLevelList.Count : upLevelList.Count;
        for (var i = 0; i < stringCount; i++)
        {
            if (currentLevelList == null)
            {
                var upKvp = upLevelList[i];
                // Each key is a format string into which its value is inserted.
                popupDescr = popupDescr + String.Format(upKvp.Key, upKvp.Value) + "\n";
            }
            else if (upLevelList == null)
            {
                var curKvp = currentLevelList[i];
                popupDescr = popupDescr + String.Format(curKvp.Key, curKvp.Value) + "\n";
            }
            else
            {
                var curKvp = currentLevelList[i];
                var upKvp = upLevelList[i];

                var strUpdate = String.Empty;

                float curValue;
                float upValue;
                if (float.TryParse(curKvp.Value, out curValue) && float.TryParse(upKvp.Value, out upValue))
                {
                    float difValue = (float) Math.Round((decimal) (upValue - curValue), 3);
                    if (difValue > 0)
                    {
                        strUpdate = (" [right] [ffff00]" + upKvp.Value + "[-] [008800](+" + difValue + ")[-]");
                    }
                    else if (difValue < 0)
                    {
                        strUpdate = (" [right] [ffff00]" + upKvp.Value + "[-] [008800](" + difValue + ")[-]");
                    }
                }
                else
                {
                    // Non-numeric values show the new value only when the text differs.
                    if (curKvp.Value != upKvp.Value)
                    {
                        strUpdate = " [right] [ffff00]" + upKvp.Value + "[-]";
                    }
                }

                popupDescr = popupDescr +
                             String.Format(curKvp.Key, curKvp.Value) + String.Empty +
                             strUpdate + "\n";
            }
        }
    }

    /// <summary>
    /// Opens an ArtifactPopup from the inherited prefab under the centre panel. A level above 1
    /// picks the upgrade texts and the blue icon; otherwise it uses the unlock texts and the orange
    /// icon.
    /// </summary>
    void ShowSharePopup()
    {
        var popup = NGUITools.AddChild(GuiBase.PanelCenter, ingamePopupPrefab.gameObject).GetComponent<ArtifactPopup>();
        popup.StartAnimation(transform);
        popup.SetSpell(spellKind, currentLevel);
        if (currentLevel > 1)
        {
            popup.SetText(ArtifactPopup.PopupType.SpellUpgrade,
                      Localization.Localize("SpellUpgradeDone"),
                      String.Format(Localization.Localize("SpellUpgradeDoneDescr")),
                      "sharpen-blue", false, false);
        }
        else
        {
            popup.SetText(ArtifactPopup.PopupType.SpellUnlock,
                      Localization.Localize("SpellUnlockDone"),
                      String.Format(Localization.Localize("SpellUnlockDoneDescr")),
                      "sharpen-orange", false, false);
        }
        popup.onClose = () => { DefaultUnlockButton.UpdateDependenciesGeneric(spellKind, currentLevel); };
    }
}
