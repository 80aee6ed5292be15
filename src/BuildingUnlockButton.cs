/*
 * Draws one building tile for the session player's race. SetBuildingRole turns the role into the
 * race's kind and triggers the first draw. Each redraw runs SetConfigs for levels and upgrade
 * cost, picks one UnlockButtonState, and SetState paints that state over a reset default look. A
 * click opens the small building popup and hands it GetNewState as the callback for redrawing this
 * tile.
 */
using UnityEngine;
using System;

/// <summary>
/// Tile for one building role of the player's race. GetNewState rereads levels, cost and
/// requirements from the session player and redraws the tile.
/// </summary>
public class BuildingUnlockButton : DefaultUnlockButton
{
	internal BuildingKind buildingKind;
	internal BuildingRole buildingRole;
	internal BuildingConfig buildingConfig;

	private void Awake()
	{
		ManualStart();
	}

	public void SetBuildingRole(BuildingRole role)
	{
		buildingRole = role;
		buildingKind = BuildingsSetup.GetBuildingKind(Session.sessionPlayer.Race, role);
		// This is set before GetNewState runs, because GetNewState returns at once while it is
		// false.
		initialized = true;
		buttonName.text = Localization.Localize(buildingKind.ToString());
		transform.name = buildingKind.ToString();
		GetNewState();
	}

	public void SetPositionIndex(int i)
	{
		// Two columns 481 apart and rows 148 apart, starting at y 155; integer division moves
		// tiles 6 and up 235 to the right. For example, i=1 gives (246, 155) and i=7 gives (481,
		// -289).
		transform.localPosition = new Vector3((i%2)*481-(1-(i/6))*235, (i/2)*(-148)+155, -30);
	}

	private void SetConfigs()
	{
		currentHeroLevel = Session.sessionPlayer.CurrentHeroLevel;
		currentLevel = Session.sessionPlayer.GetBuildingUnlockedLevel(buildingKind);
		nextLevel = Session.sessionPlayer.GetNextUpgradeLevel(buildingKind);
		maxLevel = BuildingsSetup.GetMaxLevel(buildingKind);
		buildingConfig = BuildingsSetup.GetBuildingConfig(buildingKind);
		// At max level there is no next level config, so no cost is asked; -1 marks that.
		upgradeCost = nextLevel <= maxLevel ? Session.sessionPlayer.GetNextBuildingUpgradeCost(buildingKind) : -1;
	}

	/// <summary>
	/// Same order as the other tiles: max level, requirements, gold, unlocked. Tiles not yet given a
	/// role are skipped, as WindowPanelUnlock refreshes every tile in the scene.
	/// </summary>
	protected internal override void GetNewState()
	{
		if (!initialized)
			return;
		SetConfigs();
		UnlockButtonState state;
		// A kind with no levels is a configuration error and throws before anything is drawn.
		if (maxLevel <= 0)
			throw new Exception("Alarmo!!! maxlevel for " + buildingKind + "==0! Pipec!");
		// Max level is checked first, so a fully upgraded building shows MaxLevel even when its
		// requirements no longer fit.
		if (currentLevel >= maxLevel)
		{
			if (maxLevel < currentLevel)
				throw new Exception("Building already [ff0000]GREATER than max level: " + currentLevel + "/" + maxLevel + "[-]\n");
			state = UnlockButtonState.MaxLevel;
		}
		else if (buildingConfig.Reqs.Fits(Session.sessionPlayer))
		{
			bool unlocked = Session.sessionPlayer.IsUnlocked(buildingKind);
			if (Session.sessionPlayer.EnoughGold(upgradeCost))
				state = unlocked ? UnlockButtonState.Upgrade : UnlockButtonState.Unlock;
			else
				state = unlocked ? UnlockButtonState.UpgradeNoMoney : UnlockButtonState.UnlockNoMoney;
		}
		else if (buildingConfig.Reqs.FitsAtLeastOne(Session.sessionPlayer))
			state = UnlockButtonState.LockedReqs;
		else
			state = UnlockButtonState.LockedReqsAll;

		SetState(state);
	}

	private void SetState(UnlockButtonState newUnlockButtonState)
	{
		unlockButtonState = newUnlockButtonState;
		// These flags drive upgradeArrow and levelObject after the switch, so each case only sets
		// what it shows.
		bool arrowShown = false;
		bool levelShown = false;

		// The tile is redrawn in place, so every widget is reset first; otherwise it would keep
		// the previous state's sprites, colours and visibility.
		icon.spriteName = Utils.GetSpriteName(buildingKind, "icon90");
		HeaderBg.color = NGUITools.ParseColor("00E4FF", 0);
		ButtonBackground.spriteName = "unlock-small-panel";
		level.text = currentLevel + "/" + maxLevel;
		// A -1 cost from SetConfigs is written here too, but MaxLevel hides price, and PriceBuy
		// stays off outside the unlock states.
		labelGold.text = "[gold] " + upgradeCost;
		goldBuyLabel.text = "[gold] " + upgradeCost;
		reqsDescr.text = string.Empty;

		UIButtonScale scaleComponent = transform.GetComponent<UIButtonScale>();
		scaleComponent.enabled = false;
		price.localPosition = new Vector2(15, 0);
		price.localScale = new Vector2(1, 1);
		NGUITools.SetActive(price.gameObject, true);
		NGUITools.SetActive(PriceBuy.gameObject, false);
		NGUITools.SetActive(frame.gameObject, true);
		NGUITools.SetActive(frameBg.gameObject, true);
		NGUITools.SetActive(HeaderBg.gameObject, true);
		NGUITools.SetActive(buttonName.gameObject, true);
		NGUITools.SetActive(icon.gameObject, true);
		// Every other state enables the tile again, so a tile that was LockedReqsAll before
		// recovers.
		if (unlockButtonState != UnlockButtonState.LockedReqsAll)
			Utils.SetEnabled(transform, true);

		switch (unlockButtonState)
		{
			case UnlockButtonState.LockedReqsAll:
				ButtonBackground.spriteName = "unlock-small-panel-locked";
				if (!GlobalSetup.Cheats)
					Utils.SetEnabled(transform, false);
				NGUITools.SetActive(price.gameObject, false);
				NGUITools.SetActive(frame.gameObject, false);
				NGUITools.SetActive(frameBg.gameObject, false);
				NGUITools.SetActive(HeaderBg.gameObject, false);
				NGUITools.SetActive(buttonName.gameObject, false);
				NGUITools.SetActive(icon.gameObject, false);
				break;
			case UnlockButtonState.LockedReqs:
				HeaderBg.color = new Color(1, 0, 0, 0.6f);
				icon.spriteName = "unknown-unit";
				reqsDescr.text = string.Format(Localization.Localize("Requirements"), buildingConfig.Reqs.ToString(Session.sessionPlayer));
				// The price moves left and down at half scale to make room for the requirements
				// text.
				price.localPosition = new Vector2(-150, -43);
				price.localScale = new Vector2(0.5f, 0.5f);
				break;
			case UnlockButtonState.Unlock:
			case UnlockButtonState.UnlockNoMoney:
				scaleComponent.enabled = true;
				upgradeArrow.spriteName = "unlock-green";
				arrowShown = true;
				// Unlock states show the buy price object instead of the plain price.
				NGUITools.SetActive(price.gameObject, false);
				NGUITools.SetActive(PriceBuy.gameObject, true);
				break;
			case UnlockButtonState.Upgrade:
			case UnlockButtonState.UpgradeNoMoney:
				scaleComponent.enabled = true;
				upgradeArrow.spriteName = "upgrade-green";
				arrowShown = true;
				levelShown = true;
				break;
			case UnlockButtonState.MaxLevel:
				HeaderBg.color = NGUITools.ParseColor("FFBD44", 0);
				reqsDescr.text = string.Format(Localization.Localize("BuildingAlreadyMaxLevel"), maxLevel);
				level.color = new Color(1, 1, 0);
				levelShown = true;
				NGUITools.SetActive(price.gameObject, false);
				break;
		}
		NGUITools.SetActive(upgradeArrow.gameObject, arrowShown);
		NGUITools.SetActive(levelObject, levelShown);
	}

	protected override void Activate(GameObject go)
	{
		// GetNewState becomes the popup's callback for redrawing this tile.
		GuiBase.ShowSmallBuildingPopup(transform, buildingKind, Session.sessionPlayer, GetNewState);
	}

	/// <summary>
	/// Returns the first loaded button for the kind, or null if none exists.
	/// </summary>
	public static BuildingUnlockButton FindButton(BuildingKind kind)
	{
		// Scans every loaded tile; tiles not yet given a role still hold the default kind None.
		foreach (BuildingUnlockButton button in FindObjectsOfType(typeof(BuildingUnlockButton)))
		{
			if (button.buildingKind == kind)
				return button;
		}
		return null;
	}
}
