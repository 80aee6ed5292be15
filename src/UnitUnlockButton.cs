/*
 * Drives one unit's unlock or upgrade card in a shop grid. SetMonsterKind, and the callback passed
 * in Activate, call GetNewState. GetNewState reloads levels, configs and cost from the session
 * player and the monster setup, then picks an UnlockButtonState. SetState restores a default look
 * and applies that state's changes. Awake must run first so that the labels under OtherIcons are
 * found.
 */
using UnityEngine;
using System;

public class UnitUnlockButton : DefaultUnlockButton 
{
	internal MonsterKind monsterKind;
	internal MonsterConfig monsterConfig;

	private MonsterLevelConfig monsterLevelConfig; //MonsterLevel for the next Level
	private MonsterLevelConfig monsterCurrentLevelConfig;


	private Transform otherPrice;
	private UILabel labelHealth;
	private UILabel labelTime;

	private void Awake()
	{
		this.ManualStart();
		// Expects a child OtherIcons holding LabelHealth and LabelTime; if one is missing, a null
		// reference throws here.
		this.otherPrice = this.transform.FindChild("OtherIcons");
		this.labelHealth = this.otherPrice.FindChild("LabelHealth").GetComponent<UILabel>();
		this.labelTime = this.otherPrice.FindChild("LabelTime").GetComponent<UILabel>();
	}
	
	public void SetMonsterKind(MonsterKind monsterKind)
	{
		initialized = true;

		this.monsterKind = monsterKind;
		buttonName.text = Localization.Localize (monsterKind.ToString());
		transform.name = monsterKind.ToString();
		GetNewState();
	}
	
	public void SetPositionIndex(int i)
	{
		// Places cards in rows of two, 481 units apart, with rows 148 apart starting at y 155.
		// Indices below 6 are shifted 235 to the left: i = 0 gives (-235, 155), i = 3 gives (246,
		// 7), and i = 6 gives (0, -289).
		transform.localPosition = new Vector3((i%2)*481-(1-(i/6))*235,  (i/2)*(-148)+155, -30);
	}
	
	private void SetConfigs()
	{
		currentHeroLevel = Session.sessionPlayer.CurrentHeroLevel;
		// A kind missing from MonsterLevel counts as level 0.
		currentLevel = 		Session.sessionPlayer.MonsterLevel.ContainsKey(monsterKind) ? Session.sessionPlayer.MonsterLevel[monsterKind].GetValue() : 0;
		nextLevel = 		Session.sessionPlayer.GetNextUpgradeLevel(monsterKind);
		maxLevel = 			MonstersSetup.GetMaxLevel(monsterKind);
		
		// Once endless mode is unlocked the cap becomes int.MaxValue, so it is never reached.
		if (Session.sessionPlayer.IsEndlessUnlocked()) {
			maxLevel = int.MaxValue;
		}
		
		monsterConfig = 	MonstersSetup.GetMonsterConfig(monsterKind);

		if (currentLevel > 0)
		{
			monsterCurrentLevelConfig = MonstersSetup.GetMonsterLevelConfig(monsterKind, currentLevel);
		}

		// Past the cap, the max level's config is kept for display and upgradeCost is set to -1.
		if (nextLevel <= maxLevel) 
		{
			monsterLevelConfig = 	MonstersSetup.GetMonsterLevelConfig(monsterKind, nextLevel);
			upgradeCost = 				Session.sessionPlayer.GetNextMonsterUpgradeCost(monsterKind, nextLevel);
		} 
		else 
		{
			monsterLevelConfig = MonstersSetup.GetMonsterLevelConfig(monsterKind, maxLevel);
			upgradeCost = -1;
		}
	}
	
	/// <summary>
	/// The checks run in order: maxLevel must be positive, then the level must be below the cap,
	/// then requirements, then gold, then whether the unit is already unlocked. Example: level 3 of
	/// 5 with requirements met, enough gold and the unit unlocked gives Upgrade; the same without
	/// gold gives UpgradeNoMoney.
	/// </summary>
	protected internal override void GetNewState()
	{
		SetConfigs();
		UnlockButtonState state;
		if (maxLevel > 0)
		{
			if (currentLevel < maxLevel)
			{
				if (monsterConfig.Reqs.Fits(Session.sessionPlayer))
				{
					if (Session.sessionPlayer.EnoughGold(upgradeCost))
					{
						if (Session.sessionPlayer.IsUnlocked(monsterKind))
							state = UnlockButtonState.Upgrade;
						else
							state = UnlockButtonState.Unlock;
					}
					else 
					{
						if (Session.sessionPlayer.IsUnlocked(monsterKind))
							state = UnlockButtonState.UpgradeNoMoney;
						else
							state = UnlockButtonState.UnlockNoMoney;
					}
				}
				else 
				{
					// If some requirements are met the card lists them; if none are met the card
					// is fully locked.
					if (monsterConfig.Reqs.FitsAtLeastOne(Session.sessionPlayer))
						state = UnlockButtonState.LockedReqs;
					else
						state = UnlockButtonState.LockedReqsAll;
				}
			}
			else 
			{
				// A level above the cap throws before SetState is reached.
				state = UnlockButtonState.MaxLevel;
						if (maxLevel < currentLevel) {
							throw new Exception ("Unit already [ff0000]GREATER than max level: " + 
							                     currentLevel + "/" + maxLevel + "[-]\n");
						}
			}
		}
		else
		{
			throw new Exception ("Alarmo!!! maxlevel for " + monsterKind + "==0! Pipec!");
		}
		
		SetState(state);
	}
	
	/// <summary>
	/// Every element is first put back to its default look, then the switch applies only what
	/// differs for the chosen state.
	/// </summary>
	private void SetState(UnlockButtonState newUnlockButtonState)
	{
		unlockButtonState = newUnlockButtonState;
		
		bool isUpgradeArrowShoown = false;
		bool isLevelShown = false;
		
		icon.spriteName = Utils.GetSpriteName(monsterKind, "icon90");
		HeaderBg.color = NGUITools.ParseColor( "00E4FF", 0);
		
		ButtonBackground.spriteName = "unlock-small-panel";
		
		// Endless mode shows only the current level; otherwise the text reads like "3/5".
		if (maxLevel == int.MaxValue) {
			level.text = currentLevel.ToString();			
		}
		else {
			level.text = currentLevel+"/"+maxLevel;	
		}

		// Health and build time come from the owned level when there is one, otherwise from the
		// next or max level. "{0:0}" rounds them to whole numbers.
		if (monsterCurrentLevelConfig != null) 
		{
			this.labelTime.text = string.Format("{0:0}", monsterCurrentLevelConfig.BuildCooldown);
			this.labelHealth.text = string.Format("{0:0}", monsterCurrentLevelConfig.UnitLevelConfig.MaxHP);
		}
		else if (monsterLevelConfig != null) 
		{
			this.labelTime.text = string.Format("{0:0}", monsterLevelConfig.BuildCooldown);
			this.labelHealth.text = string.Format("{0:0}", monsterLevelConfig.UnitLevelConfig.MaxHP);
		}

		labelGold.text = "[gold] " + upgradeCost;
		goldBuyLabel.text = "[gold] " + upgradeCost;
		
		
		reqsDescr.text = string.Empty;

		UIButtonScale scaleComponent = transform.GetComponent<UIButtonScale>();
		scaleComponent.enabled = false;

		price.localPosition = new Vector2(15, 0);
		price.localScale = new Vector2(1, 1);

		NGUITools.SetActive(price.gameObject, true);
		NGUITools.SetActive(otherPrice.gameObject, true);

		NGUITools.SetActive(this.PriceBuy.gameObject, false);
		
		NGUITools.SetActive(frame.gameObject, true);
		NGUITools.SetActive(frameBg.gameObject, true);
		NGUITools.SetActive(HeaderBg.gameObject, true);
		NGUITools.SetActive(buttonName.gameObject, true);
		NGUITools.SetActive(icon.gameObject, true);

		// Re-enables the card, so one that was fully locked before comes back when its state
		// changes.
		if (unlockButtonState != UnlockButtonState.LockedReqsAll) {
			Utils.SetEnabled(transform, true);
		}

		switch (unlockButtonState)
		{
			// Only this state disables the button, unless cheats are on, and it reduces the card
			// to its locked background.
			case UnlockButtonState.LockedReqsAll:
				ButtonBackground.spriteName = "unlock-small-panel-locked";
				if (!GlobalSetup.Cheats) {
					Utils.SetEnabled(transform, false);
				}
				
				NGUITools.SetActive(price.gameObject, false);
				NGUITools.SetActive(otherPrice.gameObject, false);
				NGUITools.SetActive(frame.gameObject, false);
				NGUITools.SetActive(frameBg.gameObject, false);
				NGUITools.SetActive(HeaderBg.gameObject, false);
				NGUITools.SetActive(buttonName.gameObject, false);
				NGUITools.SetActive(icon.gameObject, false);
				
				break;
			// The price shrinks to half size and moves aside to make room for the requirements
			// text.
			case UnlockButtonState.LockedReqs:
				HeaderBg.color = new Color(1, 0, 0, 0.6f);
				icon.spriteName = "unknown-unit";
				reqsDescr.text = string.Format(Localization.Localize("Requirements"), monsterConfig.Reqs.ToString(Session.sessionPlayer));
				price.localPosition = new Vector2(-150, -43);
				price.localScale = new Vector2(0.5f, 0.5f);
				NGUITools.SetActive(this.otherPrice.gameObject, false);
				break;
			case UnlockButtonState.UnlockNoMoney:
				scaleComponent.enabled = true;
				upgradeArrow.spriteName = "unlock-green";
				isUpgradeArrowShoown = true;
				
				NGUITools.SetActive(price.gameObject, false);
				NGUITools.SetActive(otherPrice.gameObject, false);
				NGUITools.SetActive(this.PriceBuy.gameObject, true);
				break;
			case UnlockButtonState.Unlock:
				scaleComponent.enabled = true;
				upgradeArrow.spriteName = "unlock-green";
				isUpgradeArrowShoown = true;
				NGUITools.SetActive(price.gameObject, false);
				NGUITools.SetActive(otherPrice.gameObject, false);
				NGUITools.SetActive(this.PriceBuy.gameObject, true);
				break;
			case UnlockButtonState.UpgradeNoMoney:
				isLevelShown = true;
				scaleComponent.enabled = true;
				upgradeArrow.spriteName = "upgrade-green";
				isUpgradeArrowShoown = true;
				break;
			case UnlockButtonState.Upgrade:
				isLevelShown = true;
				isUpgradeArrowShoown = true;
				upgradeArrow.spriteName = "upgrade-green";
				scaleComponent.enabled = true;
				break;
			// No price is shown at the cap; the localized text receives maxLevel as its argument.
			case UnlockButtonState.MaxLevel:
				HeaderBg.color = NGUITools.ParseColor( "FFBD44", 0);
				
				reqsDescr.text = string.Format(Localization.Localize("UnitAlreadyMaxLevel"), maxLevel);
				
				level.color = new Color(1, 1, 0);
				isLevelShown = true;
				
				NGUITools.SetActive(price.gameObject, false);
				break;
		}
		// The arrow and level are shown only when a case above set their flags.
		NGUITools.SetActive(upgradeArrow.gameObject, isUpgradeArrowShoown);
		NGUITools.SetActive(levelObject, isLevelShown);
	}
		
	protected override void Activate(GameObject go)
	{
		// GetNewState is handed to the popup as a callback for recomputing this card's state.
		GuiBase.ShowSmallUnitPopup(transform, monsterKind, Session.sessionPlayer, GetNewState);
	}

	/// <summary>
	/// Scans all loaded UnitUnlockButton objects and returns the first with this kind, or null.
	/// Inactive objects are not found.
	/// </summary>
	public static UnitUnlockButton FindButton(MonsterKind monsterKind)
	{
		UnityEngine.Object[] unlockButtons = GameObject.FindObjectsOfType(typeof(UnitUnlockButton));
		foreach (UnitUnlockButton unlockButton in unlockButtons)
		{
			if (unlockButton.monsterKind == monsterKind)
				return unlockButton;
		}
		
		return null;
	}
}
