/*
 * Drives an unlock/upgrade popup for one unit kind. SetMonsterKind stores the kind and rebuilds
 * everything through UpdatePopupContents, which refreshes the shared level and cost fields
 * (SetConfigs via GetButtonState), chooses a button state, builds the stat lines and then wires
 * and labels both buttons. Each buy handler re-runs GetButtonState before acting. A successful
 * purchase saves, plays particles, rebuilds the popup and then notifies dependent buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup to unlock or upgrade a unit type for gold or rubies, listing current and next-level stats
/// side by side.
/// </summary>
public class SmallUnitPopup : DefaultSmallPopup
{
	MonsterKind monsterKind;
	MonsterConfig monsterConfig;

	/// <summary>
	/// Entry point: the click handlers are only wired inside UpdatePopupContents, so the kind must
	/// be set this way before the popup is usable.
	/// </summary>
	internal void SetMonsterKind(MonsterKind kind)
	{
		monsterKind = kind;
		UpdatePopupContents();
	}

	void SetConfigs()
	{
		// A kind missing from MonsterLevel reads as level 0, which SetPopupDescription treats as
		// having no current stats.
		currentLevel = localPlayer.MonsterLevel.ContainsKey(monsterKind) ? localPlayer.MonsterLevel[monsterKind].GetValue() : 0;
		currentHeroLevel = localPlayer.CurrentHeroLevel;
		nextLevel = localPlayer.GetNextUpgradeLevel(monsterKind);
		// With endless unlocked, maxLevel is int.MaxValue, which UpdatePopupContents checks to
		// choose the header without a max.
		maxLevel = localPlayer.IsEndlessUnlocked() ? int.MaxValue : MonstersSetup.GetMaxLevel(monsterKind);
		monsterConfig = MonstersSetup.GetMonsterConfig(monsterKind);
		// Past the max the cost is -1; for example, with max 5 and next level 6, no cost is
		// requested.
		upgradeCost = nextLevel <= maxLevel ? localPlayer.GetNextMonsterUpgradeCost(monsterKind, nextLevel) : -1;
	}

	/// <summary>
	/// Same ladder as the other small popups: max level, requirements, gold, unlocked. Throws on a
	/// max level of 0 or a level above the max.
	/// </summary>
	void GetButtonState()
	{
		SetConfigs();
		if (maxLevel <= 0)
			throw new Exception("Alarmo!!! maxlevel for " + monsterKind + "==0! Pipec!");
		if (currentLevel >= maxLevel)
		{
			// Reached only when currentLevel >= maxLevel: 5/5 gives MaxLevel, while 6/5 throws.
			if (maxLevel < currentLevel)
				throw new Exception("Unit already [ff0000]GREATER than max level: " + currentLevel + "/" + maxLevel + "[-]\n");
			unlockButtonState = UnlockButtonState.MaxLevel;
		}
		else if (monsterConfig.Reqs.Fits(localPlayer))
		{
			bool unlocked = localPlayer.IsUnlocked(monsterKind);
			// IsUnlocked picks the Upgrade or Unlock wording, and the gold check picks the NoMoney
			// variant of either.
			if (localPlayer.EnoughGold(upgradeCost))
				unlockButtonState = unlocked ? UnlockButtonState.Upgrade : UnlockButtonState.Unlock;
			else
				unlockButtonState = unlocked ? UnlockButtonState.UpgradeNoMoney : UnlockButtonState.UnlockNoMoney;
		}
		else if (monsterConfig.Reqs.FitsAtLeastOne(localPlayer))
			unlockButtonState = UnlockButtonState.LockedReqs;
		else
			unlockButtonState = UnlockButtonState.LockedReqsAll;
	}

	void UpdatePopupContents()
	{
		// Must run first, because SetPopupDescription and the button texts read the levels and
		// cost it refreshes.
		GetButtonState();
		SetPopupDescription();

		string name = Localization.Localize(monsterKind.ToString());
		int rubies = IntegrationService.GetGoldCostInRubies(upgradeCost);
		string header = name;
		string upgradeText = string.Format(Localization.Localize("Upgrade"), upgradeCost);
		string rubyText = string.Format(Localization.Localize("UpgradeForRuby"), rubies);
		// Red stays only for LockedReqs, the one state with no case below.
		SmallPopupButton.ButtonType buttonType = SmallPopupButton.ButtonType.Red;
		switch (unlockButtonState)
		{
			case UnlockButtonState.LockedReqsAll:
				buttonType = SmallPopupButton.ButtonType.Removed;
				break;
			case UnlockButtonState.MaxLevel:
				buttonType = SmallPopupButton.ButtonType.Removed;
				header = string.Format(Localization.Localize("UnitMaxLevel"), name, maxLevel);
				break;
			case UnlockButtonState.Upgrade:
			case UnlockButtonState.UpgradeNoMoney:
				buttonType = SmallPopupButton.ButtonType.Green;
				header = maxLevel < int.MaxValue
					? string.Format(Localization.Localize("UpgradeUnit"), name, currentLevel, nextLevel, maxLevel)
					: string.Format(Localization.Localize("UpgradeUnitEndless"), name, currentLevel, nextLevel);
				break;
			case UnlockButtonState.Unlock:
			case UnlockButtonState.UnlockNoMoney:
				buttonType = SmallPopupButton.ButtonType.Green;
				upgradeText = string.Format(Localization.Localize("Unlock"), upgradeCost);
				rubyText = string.Format(Localization.Localize("UnlockForRuby"), rubies);
				header = string.Format(Localization.Localize("UnlockingUnit"), name);
				break;
		}

		// Assigning with = replaces the handler, so repeated rebuilds do not stack clicks.
		UIEventListener.Get(buttonUpgradeRuby).onClick = BuyForRubies;
		UIEventListener.Get(buttonUpgrade).onClick = BuyForGold;
		SetButton(buttonUpgradeRuby, rubyText, buttonType);
		SetButton(buttonUpgrade, upgradeText, buttonType);

		SetContents(header, Utils.GetSpriteName(monsterKind, "icon90"), name, Localization.Localize(monsterKind + "Descr"),
			new[] { monsterConfig.ToPopup(localPlayer), popupDescr });
	}

	static void SetButton(GameObject button, string text, SmallPopupButton.ButtonType type)
	{
		// The button must have children named ButtonLabel and ButtonBg.
		UILabel label = button.transform.FindChild("ButtonLabel").GetComponent<UILabel>();
		label.text = text;
		SmallPopupButton.SetButtonColor(type, label, button.transform.FindChild("ButtonBg").GetComponent<UISprite>(), button.transform);
	}

	void BuyForGold(GameObject go)
	{
		// Re-read, as gold or level may have changed while the popup was open.
		GetButtonState();
		// Passes a refresh and a retry of this same purchase as the payment window's callbacks.
		if (unlockButtonState == UnlockButtonState.UpgradeNoMoney || unlockButtonState == UnlockButtonState.UnlockNoMoney)
		{
			GuiBase.OpenGoldPaymentWindow(transform, upgradeCost, "YouNeedMoreGoldDescr2", UpdatePopupContents, () => BuyForGold(go));
		}
		else if (localPlayer.UpgradeMonster(monsterKind, 0))
		{
			OnUpgraded(buttonUpgrade);
		}
		else
		{
			SmallPopup.CallSmallPopup(transform, Localization.Localize("CannotUpgrade"), Utils.GetSpriteName(monsterKind, "icon90"), String.Empty,
				String.Format(Localization.Localize("CannotUpgradeUnit"), Localization.Localize(monsterKind.ToString())));
		}
	}

	void BuyForRubies(GameObject go)
	{
		GetButtonState();
		// The ruby path passes the ruby price where the gold path passes 0; a failure here opens
		// the payment window instead of an error popup.
		if (localPlayer.UpgradeMonster(monsterKind, IntegrationService.GetGoldCostInRubies(upgradeCost)))
			OnUpgraded(buttonUpgradeRuby);
		else
			GuiBase.OpenPaymentWindow(transform, UpdatePopupContents);
	}

	void OnUpgraded(GameObject button)
	{
		Session.SaveToServer();
		RunSuccessParticles(button);
		// Rebuilding first refreshes currentLevel, so the dependents below receive the level just
		// reached.
		UpdatePopupContents();
		DefaultUnlockButton.UpdateDependenciesGeneric(monsterKind, currentLevel);
	}

	/// <summary>
	/// One line per stat: the current value, then the next level's value and its change.
	/// </summary>
	void SetPopupDescription()
	{
		// current is null at level 0 (unlocking); next is null past the max, and then rows fall
		// back to current.
		List<KeyValuePair<string, string>> current = currentLevel > 0 ? MonstersSetup.GetMonsterLevelConfig(monsterKind, currentLevel).UnitLevelConfig.ToPopupList() : null;
		List<KeyValuePair<string, string>> next = nextLevel <= maxLevel ? MonstersSetup.GetMonsterLevelConfig(monsterKind, nextLevel).UnitLevelConfig.ToPopupList() : null;
		List<KeyValuePair<string, string>> rows = current ?? next;
		popupDescr = String.Empty;
		for (int i = 0; i < rows.Count; i++)
		{
			// Each key is a localized format string with the value in {0}.
			popupDescr += string.Format(rows[i].Key, rows[i].Value);
			// A change is shown only when both lists exist; the rows are matched by index, so both
			// lists must share order and count.
			if (current != null && next != null)
				popupDescr += Change(current[i].Value, next[i].Value);
			popupDescr += "\n";
		}
	}

	static string Change(string current, string next)
	{
		float cur, up;
		// For non-numeric values, the next value is shown only if it differs.
		if (!float.TryParse(current, out cur) || !float.TryParse(next, out up))
			return current != next ? " [right] [ffff00]" + next + "[-]" : String.Empty;
		// Rounding through decimal to 3 places removes float noise: 1.1 to 1.3 gives 0.2, not
		// 0.2000001.
		float diff = (float)Math.Round((decimal)(up - cur), 3);
		// For example, "10" to "12" appends the yellow 12 and a green (+2); a negative diff prints
		// its own minus sign.
		return diff == 0 ? String.Empty : " [right] [ffff00]" + next + "[-] [008800](" + (diff > 0 ? "+" : "") + diff + ")[-]";
	}
}
