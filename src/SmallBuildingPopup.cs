/*
 * Fills a popup that offers to unlock or upgrade one building kind for the local player, paid in
 * gold or in rubies. SetBuildingRole and SetBuildingKind each set both the role and the kind, then
 * call UpdatePopupContents. That method runs GetButtonState, which calls SetConfigs to load
 * levels, cost and configs, then builds the description text and picks the header, button labels
 * and colours from unlockButtonState. The buy handlers run GetButtonState again before acting,
 * call localPlayer.UpgradeBuilding, save the session and refresh the popup. The level fields,
 * upgradeCost, unlockButtonState and popupDescr are inherited and shared by all of these steps.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class SmallBuildingPopup : DefaultSmallPopup
{
	BuildingKind buildingKind;
	BuildingConfig buildingConfig;
	/// <summary>
	/// Config for nextLevel, loaded only when nextLevel &lt;= maxLevel; otherwise it keeps whatever
	/// was loaded before.
	/// </summary>
	BuildingLevelConfig buildingLevelConfig;
	/// <summary>
	/// Config for the currently unlocked level, loaded only when currentLevel &gt; 0.
	/// </summary>
	BuildingLevelConfig buildingCurrentLevelConfig;
	BuildingRole buildingRole;

	public void SetBuildingRole(BuildingRole buildingRole)
	{
		this.buildingRole = buildingRole;
		// The kind is resolved from the local player's race together with the role.
		buildingKind = BuildingsSetup.GetBuildingKind(localPlayer.Race, buildingRole);
		UpdatePopupContents();
	}
	
	public void SetBuildingKind(BuildingKind buildingKind)
	{
		this.buildingKind = buildingKind;
		buildingRole = BuildingsSetup.GetBuildingRole(buildingKind);
		UpdatePopupContents();
	}

	/// <summary>
	/// Below the max level with all requirements met, the state is Upgrade or Unlock depending on
	/// whether the kind is already unlocked, with a NoMoney variant when gold is short of
	/// upgradeCost. Unmet requirements give LockedReqs if at least one of them fits, otherwise
	/// LockedReqsAll.
	/// </summary>
	void GetButtonState()
	{
		SetConfigs();

		if(maxLevel > 0)
		{
			if(currentLevel < maxLevel)
			{
				if (buildingConfig.Reqs.Fits(localPlayer))
				{
					if (localPlayer.EnoughGold(upgradeCost))
					{
						if (localPlayer.IsUnlocked(buildingKind)) unlockButtonState = UnlockButtonState.Upgrade;
						else unlockButtonState = UnlockButtonState.Unlock;
					}
					else
					{
						if (localPlayer.IsUnlocked(buildingKind)) unlockButtonState = UnlockButtonState.UpgradeNoMoney;
						else unlockButtonState = UnlockButtonState.UnlockNoMoney;
					}
				}
				else
				{
					if(buildingConfig.Reqs.FitsAtLeastOne(localPlayer))
					{
						unlockButtonState = UnlockButtonState.LockedReqs;
					}
					else
					{
						unlockButtonState = UnlockButtonState.LockedReqsAll;
					}
				}
			}
			else
			{
				unlockButtonState = UnlockButtonState.MaxLevel; // building level IS MAXED
				// MaxLevel is assigned first, but a current level above the max still throws.
				if(maxLevel < currentLevel)
				{
					throw new System.Exception("Building already [ff0000]GREATER than max level: " + currentLevel + "/" + maxLevel + "[-]\n");
				}
			}
		}
		else
		{
			// A max level of zero or below throws.
			throw new System.Exception("Alarmo!!! maxlevel for " + buildingKind + "==0! Pipec!");
		}
	}

	void SetConfigs()
	{
		// The game object is renamed after the kind.
		name = buildingKind.ToString();
		
		maxLevel = BuildingsSetup.GetMaxLevel(buildingKind);
		currentLevel = localPlayer.GetBuildingUnlockedLevel(buildingKind);
		
		currentHeroLevel = localPlayer.CurrentHeroLevel;
		nextLevel = localPlayer.GetNextUpgradeLevel(buildingKind);
		// upgradeCost is refreshed only when a next level exists; at the max it keeps its previous
		// value.
		if (nextLevel <= maxLevel)
		{
			buildingLevelConfig = BuildingsSetup.GetBuildingLevelConfig(buildingKind, nextLevel);
			upgradeCost = (int)buildingLevelConfig.ResearchUnlockCost;
		}
		
		if(currentLevel > 0)
		{
			buildingCurrentLevelConfig = BuildingsSetup.GetBuildingLevelConfig(buildingKind, currentLevel);
		}

		buildingConfig = BuildingsSetup.GetBuildingConfig(buildingKind);
	}

	void UpdatePopupContents()
	{
		GetButtonState();

		SetPopupDescription();

		// The ruby price is converted from the current gold cost.
		int buyForRubies = IntegrationService.GetGoldCostInRubies(upgradeCost);

		string headerText = Localization.Localize(buildingKind.ToString());
		string buttonText = string.Format(Localization.Localize("Upgrade"), upgradeCost);
		string buttonTextRuby = string.Format(Localization.Localize("UpgradeForRuby"), buyForRubies);

		// Three passes follow: the first picks the button colour, the second replaces the header
		// for upgrades, and the third swaps in the unlock texts. Upgrade texts and a Red button
		// are the defaults.
		SmallPopupButton.ButtonType buttonType = SmallPopupButton.ButtonType.Red;
		switch(unlockButtonState)
		{
			case UnlockButtonState.LockedReqsAll:
				buttonType = SmallPopupButton.ButtonType.Removed;
				break;			
			case UnlockButtonState.LockedReqs:
				buttonType = SmallPopupButton.ButtonType.Red;
				break;
			case UnlockButtonState.Unlock:
				buttonType = SmallPopupButton.ButtonType.Green;
				break;
			case UnlockButtonState.Upgrade:
				buttonType = SmallPopupButton.ButtonType.Green;
				break;
			case UnlockButtonState.MaxLevel:
				buttonType = SmallPopupButton.ButtonType.Removed;
				headerText = string.Format(Localization.Localize("BuildingMaxLevel"), Localization.Localize(buildingKind.ToString()), maxLevel);
				break;
			case UnlockButtonState.UpgradeNoMoney:
				buttonType = SmallPopupButton.ButtonType.Green;
				break;
			case UnlockButtonState.UnlockNoMoney:
				buttonType = SmallPopupButton.ButtonType.Green;
				break;
			default:
				break;
		}
		
		switch(unlockButtonState)
		{
			case UnlockButtonState.Upgrade:
			case UnlockButtonState.UpgradeNoMoney:
				// A maxLevel of int.MaxValue selects the Endless header, which leaves maxLevel
				// out.
				if(maxLevel < int.MaxValue)
					headerText = string.Format(Localization.Localize("UpgradeBuilding"), Localization.Localize(buildingKind.ToString()), currentLevel, nextLevel, maxLevel);
				else
					headerText = string.Format(Localization.Localize("UpgradeBuildingEndless"), Localization.Localize(buildingKind.ToString()), currentLevel, nextLevel);
				break;
			default:
				break;
		}
		
		switch(unlockButtonState)
		{
			case UnlockButtonState.Unlock:
			case UnlockButtonState.UnlockNoMoney:
				buttonText = string.Format(Localization.Localize("Unlock"), upgradeCost);
				buttonTextRuby = string.Format(Localization.Localize("UnlockForRuby"), buyForRubies);
				headerText = string.Format(Localization.Localize("UnlockingBuilding"), Localization.Localize(buildingKind.ToString()));
				break;
			default:
				break;
		}
		
		UIEventListener.Get(buttonUpgradeRuby).onClick = BuyForRubies;
		UIEventListener.Get(buttonUpgrade).onClick = BuyForGold;

		UILabel upgradeRubyLabel = buttonUpgradeRuby.transform.FindChild("ButtonLabel").GetComponent<UILabel>();
		upgradeRubyLabel.text = string.Format(buttonTextRuby, buyForRubies);
		SmallPopupButton.SetButtonColor(buttonType, upgradeRubyLabel, buttonUpgradeRuby.transform.FindChild("ButtonBg").GetComponent<UISprite>(), buttonUpgradeRuby.transform);

		UILabel upgradeLabel = buttonUpgrade.transform.FindChild("ButtonLabel").GetComponent<UILabel>();
		upgradeLabel.text = buttonText;
		SmallPopupButton.SetButtonColor(buttonType, upgradeLabel, buttonUpgrade.transform.FindChild("ButtonBg").GetComponent<UISprite>(), buttonUpgrade.transform);

		// The body holds two blocks: the building config summary for this player, then the level
		// comparison built by SetPopupDescription.
		SetContents(
			headerText,
			Utils.GetSpriteName(buildingKind, "icon90"),
			Localization.Localize(buildingKind.ToString()),
			Localization.Localize(buildingKind + "DescriptionMedium"),
			new string[]
			{
				buildingConfig.ToPopup(localPlayer), 
				popupDescr
			}
		);
	}
	
	/// <summary>
	/// The state is recomputed on click, because gold or level may have changed since the popup was
	/// drawn. A NoMoney state opens the gold payment window, whose callbacks refresh the popup or
	/// retry this handler; otherwise the upgrade is attempted with 0 rubies.
	/// </summary>
	void BuyForGold(GameObject go)
	{
		GetButtonState();
		bool showPayment = false;
		switch(unlockButtonState)
		{
			case UnlockButtonState.UpgradeNoMoney: showPayment = true; break;
			case UnlockButtonState.UnlockNoMoney: showPayment = true; break;
		}
		
		if (showPayment)
		{
			GuiBase.OpenGoldPaymentWindow(transform, upgradeCost, "YouNeedMoreGoldDescr2", UpdatePopupContents, delegate { BuyForGold(go); });
		}
		else if(localPlayer.UpgradeBuilding(buildingRole, 0))
		{
			Session.SaveToServer(false, true, false);
			RunSuccessParticles(buttonUpgrade);
		    UpdatePopupContents();
			// UpdatePopupContents has just refreshed currentLevel, so 1 means this purchase was
			// the unlock and gets the share popup; at higher levels dependent buttons are updated
			// directly, which the share popup otherwise does when it closes.
			if(currentLevel == 1)
				ShowSharePopup();
			else
				DefaultUnlockButton.UpdateDependenciesGeneric(buildingKind, currentLevel);
		}
		else
		{
			SmallPopup.CallSmallPopup(
				transform,
				Localization.Localize("CannotUpgrade"),
				Utils.GetSpriteName(buildingKind, "icon90"),
				string.Empty,
				string.Format(Localization.Localize("CannotUpgradeBuilding"), Localization.Localize(buildingKind.ToString())),
				null
			);
		}
	}

	void BuyForRubies(GameObject go)
	{
		GetButtonState();
		int buyForRubies = IntegrationService.GetGoldCostInRubies(upgradeCost);

		// No state check gates this attempt; if the upgrade fails, the generic payment window
		// opens and refreshes the popup afterwards.
		if(localPlayer.UpgradeBuilding(buildingRole, buyForRubies))
		{
			Session.SaveToServer(false, true, false);
			RunSuccessParticles(buttonUpgradeRuby);
			UpdatePopupContents();
			if(currentLevel == 1)
				ShowSharePopup();
			else
				DefaultUnlockButton.UpdateDependenciesGeneric(buildingKind, currentLevel);
		}
		else
		{
			GuiBase.OpenPaymentWindow(transform, UpdatePopupContents);
		}
	}

	/// <summary>
	/// Builds popupDescr with one line per stat. When both the current and next levels exist, a
	/// line shows the current value and, if it changes, the next one; numeric pairs also get the
	/// rounded difference, so 10 to 12.5 appends (+2.5). Lines are paired by index, so both lists
	/// must give the same stats in the same order.
	/// </summary>
	void SetPopupDescription()
	{
		StringBuilder sb = new StringBuilder(1024);
		List<KeyValuePair<string, string>> listDescrCurrent = null;

		if(currentLevel > 0)
		{
			listDescrCurrent = buildingCurrentLevelConfig.ToPopup();
			listDescrCurrent.AddRange(buildingCurrentLevelConfig.UnitLevelConfig.ToPopupList());
		}

		List<KeyValuePair<string, string>> listDescrNext = null;
		if (nextLevel <= maxLevel)
		{
			listDescrNext = buildingLevelConfig.ToPopup();
			listDescrNext.AddRange(buildingLevelConfig.UnitLevelConfig.ToPopupList());
		}

		// Not yet unlocked means only the next-level list is printed; at the max level only the
		// current list is.
		int maxCount = (listDescrCurrent != null) ? listDescrCurrent.Count : listDescrNext.Count;

		for (int i = 0; i < maxCount; i++)
		{
			if (listDescrCurrent == null)
			{
				KeyValuePair<string, string> pair = listDescrNext[i];
				sb.Append(string.Format(pair.Key, pair.Value)).Append("\n");
			}
			else if (listDescrNext == null)
			{
				KeyValuePair<string, string> pair = listDescrCurrent[i];
				sb.Append(string.Format(pair.Key, pair.Value)).Append("\n");
			}
			else
			{
				KeyValuePair<string, string> pairCurrent = listDescrCurrent[i];
				KeyValuePair<string, string> pairNext = listDescrNext[i];
				float oldV, nextV;
				string changedValue = string.Empty;

				if (float.TryParse(pairCurrent.Value, out oldV) && float.TryParse(pairNext.Value, out nextV))
				{
					// The difference is rounded to 3 places through decimal to drop float noise,
					// so 1.1 minus 1.0 shows as 0.1; a zero difference adds nothing.
					float diff = (float)System.Math.Round((decimal)(nextV - oldV), 3);
					if (diff > 0)
						changedValue = " [right] [ffff00]" + pairNext.Value + "[-] [008800](+" + diff + ")[-]";
					else if (diff < 0)
						changedValue = " [right] [ffff00]" + pairNext.Value + "[-] [008800](" + diff + ")[-]";
				}
				else
				{
					// For non-numeric values, the next value is shown only when the text differs.
					if (pairCurrent.Value != pairNext.Value)
						changedValue = " [right] [ffff00]" + pairNext.Value + "[-]";
				}

				sb.Append(string.Format(pairCurrent.Key, pairCurrent.Value)).Append(changedValue).Append("\n");
			}
		}
		// A blank line separates building stats from the spell blocks.
		sb.AppendLine();

		// create spell description
		foreach (SpellConfig spellConfig in buildingConfig.SpellConfig)
		{
			SpellKind kind = spellConfig.SpellKind;
			
			// Each spell's prefab supplies the Spell component that formats its level values.
			SpellPrefabConfig prefab = PrefabLibrary.GetSpellPrefabConfig(kind);
			Spell spell = prefab.GetComponent<Spell>();
			
			SpellLevelConfig spellCurrentLevelConfig = null;
			// Spell levels follow the building's current and next levels.
			if (currentLevel > 0) spellCurrentLevelConfig = spellConfig.MakeLevel(currentLevel);
			SpellLevelConfig spellNextLevelConfig = null;
			if (nextLevel <= maxLevel) spellNextLevelConfig = spellConfig.MakeLevel(nextLevel);
			
			List<KeyValuePair<string, string>> spellCurrentPopup = null;
			List<KeyValuePair<string, string>> spellNextPopup = null;
			if (spellCurrentLevelConfig != null) spellCurrentPopup = spell.ToPopup(spellCurrentLevelConfig, kind);
			if (spellNextLevelConfig != null) spellNextPopup = spell.ToPopup(spellNextLevelConfig, kind);
			
			int spellCost = (spellCurrentPopup != null) ? spellCurrentPopup.Count : spellNextPopup.Count;
			// A spell with no lines is skipped, header included.
			if(spellCost == 0) continue;

			sb.Append("[ffff00]").Append(Localization.Localize(kind.ToString())).Append("[-]\n");
			
			for (int i = 0; i < spellCost; i++)
			{
				if (spellCurrentPopup == null)
				{
					KeyValuePair<string, string> pair = spellNextPopup[i];
					sb.Append(string.Format(pair.Key, pair.Value)).Append("\n");
				}
				else if (spellNextPopup == null)
				{
					KeyValuePair<string, string> pair = spellCurrentPopup[i];
					sb.Append(string.Format(pair.Key, pair.Value)).Append("\n");
				}
				else
				{
					KeyValuePair<string, string> pairCurrent = spellCurrentPopup[i];
					KeyValuePair<string, string> pairNext = spellNextPopup[i];
					float oldV, nextV;
					string changedValue = string.Empty;

					if (float.TryParse(pairCurrent.Value, out oldV) && float.TryParse(pairNext.Value, out nextV))
					{
						// Same pairing and rounding rules as the building stats above.
						float diff = (float)System.Math.Round((decimal)(nextV - oldV), 3);
						if (diff > 0)
							changedValue = " [right] [ffff00]" + pairNext.Value + "[-] [008800](+" + diff + ")[-]";
						else if (diff < 0)
							changedValue = " [right] [ffff00]" + pairNext.Value + "[-] [008800](" + diff + ")[-]";
					}
					else
					{
						if (pairCurrent.Value != pairNext.Value)
							changedValue = " [right] [ffff00]" + pairNext.Value + "[-]";
					}

					sb.Append(string.Format(pairCurrent.Key, pairCurrent.Value)).Append(changedValue).Append("\n");
				}
			}
			sb.Append("\n");
		}

		// Stored for UpdatePopupContents, which passes it as the second body block.
		popupDescr = sb.ToString();
	}

	void ShowSharePopup()
	{
		ArtifactPopup artifactPopup = NGUITools.AddChild(GuiBase.PanelCenter, ingamePopupPrefab.gameObject).GetComponent<ArtifactPopup>();
		artifactPopup.StartAnimation(transform);
		artifactPopup.SetBuilding(buildingKind, currentLevel);
		// Level 1 (just unlocked) gets the orange unlock texts; higher levels get the blue upgrade
		// texts.
		if(currentLevel > 1)
			artifactPopup.SetText(ArtifactPopup.PopupType.BuildingUpgrade, Localization.Localize("BuildingUpgradeDone"), string.Format(Localization.Localize("BuildingUpgradeDoneDescr")), "sharpen-blue");
		else
			artifactPopup.SetText(ArtifactPopup.PopupType.BuildingUnlock, Localization.Localize("BuildingUnlockDone"), string.Format(Localization.Localize("BuildingUnlockDoneDescr")), "sharpen-orange");
		// Dependent buttons are updated when the share popup closes rather than right away.
		artifactPopup.onClose = delegate(){ DefaultUnlockButton.UpdateDependenciesGeneric(buildingKind, currentLevel); };
	}
}
