/*
 * Controls the unlock window's five tabs (units, spells, build, hero, levels) and the navigation
 * between them. Each Update* method calls CreatePanelHeader, which resets every tab to inactive,
 * shows or hides the window chrome, activates one content container, rewires the next and previous
 * buttons, and records the panel. The method then builds that tab's buttons the first time only.
 * Keyboard arrows and Back replay the same click delegates, so keyboard navigation always follows
 * whatever CreatePanelHeader wired last. NotifyResources refreshes every unlock button in the
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WindowPanelUnlock : MonoBehaviour
{
	/// <summary>
	/// None is only the starting value of currentPanelType, before any tab has been shown; no
	/// switch case handles it.
	/// </summary>
	public enum PanelType
	{
		None,
		Units,
		Spells,
		Build,
		Hero,
		Levels
	}

	public UnlockScreenMenu UnlockScreenMenuPrefab;

	internal UnlockScreenMenu unlockScreenMenu;

	internal UpgradeScreen upgradeScreen;

	public BuildingUnlockButton BuildingUnlockButtonPrefab;

	public SpellUnlockButton SpellUnlockButtonPrefab;

	public UnitUnlockButton UnitUnlockButtonPrefab;

	public Transform HeaderPanel;

	public Transform FooterPanel;

	public Transform MoneyPanel;

	public UIButton heroButton;

	public UIButton buildButton;

	public UIButton levelsButton;

	public UIButton unlocksButton;

	public UIButton equipmentButton;

	public UIButton menuButton;

	public UIButton toMapButton;

	public UILabel heroButtonLabel;

	public UILabel buildButtonLabel;

	public UILabel levelsButtonLabel;

	public UILabel unlocksButtonLabel;

	public UILabel equipmentButtonLabel;

	public GameObject PanelContentsHeroScreen;

	public GameObject PanelContentsBuildScreen;

	public GameObject PanelContentsUnlocksScreen;

	public GameObject PanelContentsEquipmentScreen;

	/// <summary>
	/// Each flag is set on a tab's first build, so reopening the tab reuses its existing child
	/// buttons instead of adding duplicates.
	/// </summary>
	private bool panelContentsHeroScreenShown;

	private bool panelContentsBuildScreenShown;

	private bool panelContentsUnlocksScreenShown;

	private bool panelContentsEquipmentScreenShown;

	public UIButton nextButton;

	public UIButton prevButton;

	public Transform EquipScreenPrefab;

	private EquipmentScreen EquipScreen;

	/// <summary>
	/// Inside CreatePanelHeader this still holds the previous panel until the last line overwrites
	/// it. ProcessInput reads it to choose the Back action.
	/// </summary>
	private WindowPanelUnlock.PanelType currentPanelType;

	/// <summary>
	/// White marks inactive tab labels; enabledColor marks the active one, applied after the reset
	/// in CreatePanelHeader.
	/// </summary>
	private Color disabledColor = new Color(1f, 1f, 1f, 1f);

	private Color enabledColor = new Color(0f / 255f, 64f / 255f, 108f / 255f, 1f);

	private void Start()
	{
		// The menu lives under the shared popup panel, not this window, and stays hidden until the
		// menu button starts its animation.
		this.unlockScreenMenu = NGUITools.AddChild(GuiBase.PopupPanel, this.UnlockScreenMenuPrefab.gameObject).GetComponent<UnlockScreenMenu>();
		this.unlockScreenMenu.gameObject.SetActive(false);
		base.transform.localPosition = new Vector2(0f, -384f);
		UIEventListener.Get(this.MoneyPanel.FindChild("Bank").gameObject).onClick = delegate(GameObject a)
			{
				GuiBase.OpenPaymentWindow(null, null);
			};
		// Assigning onClick replaces any earlier handler. The map button and the levels tab both
		// lead to the Levels panel, which is also what Back triggers from other tabs.
		UIEventListener.Get(this.unlocksButton.gameObject).onClick = delegate(GameObject a)
		{
			this.UpdateUnlockUnitsScreenButtons();
		};
		UIEventListener.Get(this.equipmentButton.gameObject).onClick = delegate(GameObject a)
		{
			this.UpdateUnlockSpellsScreenButtons();
		};
		UIEventListener.Get(this.heroButton.gameObject).onClick = delegate(GameObject a)
		{
			this.UpdateHeroScreenButtons();
		};
		UIEventListener.Get(this.buildButton.gameObject).onClick = delegate(GameObject a)
		{
			this.UpdateBuildScreenButtons();
		};
		UIEventListener.Get(this.levelsButton.gameObject).onClick = delegate(GameObject a)
		{
			this.UpdateLevelsScreenButtons();
		};
		UIEventListener.Get(this.toMapButton.gameObject).onClick = delegate(GameObject a)
		{
			this.UpdateLevelsScreenButtons();
		};
		// Brings any unlock buttons already present up to date with the current resources.
		this.NotifyResources();
		UIEventListener.Get(this.menuButton.gameObject).onClick = delegate(GameObject a)
		{
			this.unlockScreenMenu.StartAnimation();
		};
		// Later heroButton checks against null cover this case, because Unity reports a destroyed
		// object as equal to null.
		if (!GlobalSetup.ArtifactsEnabled)
		{
			NGUITools.DestroyImmediate(this.heroButton.gameObject);
		}
	}

	/// <summary>
	/// The spells and monsters arguments are accepted here, but the shown body does not read them.
	/// </summary>
	public void CreatePanelHeader(WindowPanelUnlock.PanelType panelType, Dictionary<int, List<SpellKind>> spells = null, Dictionary<int, List<MonsterKind>> monsters = null)
	{
		StatisticCollector.PanelOpened(panelType);
		if (this.heroButtonLabel != null)
		{
			this.heroButtonLabel.color = this.disabledColor;
		}
		this.buildButtonLabel.color = this.disabledColor;
		this.levelsButtonLabel.color = this.disabledColor;
		this.unlocksButtonLabel.color = this.disabledColor;
		this.equipmentButtonLabel.color = this.disabledColor;
		if (this.heroButton != null)
		{
			this.heroButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header";
		}
		this.buildButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header";
		this.levelsButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header";
		this.unlocksButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header";
		this.equipmentButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header";
		// Levels hides the money panel, footer and window backgrounds so the world map fades in
		// unobstructed.
		if (panelType == WindowPanelUnlock.PanelType.Levels)
		{
			NGUITools.SetActive(this.MoneyPanel.gameObject, false);
			NGUITools.SetActive(this.FooterPanel.gameObject, false);
			NGUITools.SetActive(base.transform.FindChild("WindowBg").gameObject, false);
			NGUITools.SetActive(base.transform.FindChild("WindowPanelBackgroundAnchors").gameObject, false);
			if (this.upgradeScreen.worldMap != null)
			{
				this.upgradeScreen.worldMap.FadeIn();
			}
			// currentPanelType is still the previous panel here, so the map button is hidden only
			// when arriving from another tab.
			if (this.currentPanelType != WindowPanelUnlock.PanelType.Levels)
			{
				NGUITools.SetActive(this.toMapButton.gameObject, false);
			}
		}
		else
		{
			// Any non-Levels panel restores the window chrome and fades the map out.
			NGUITools.SetActive(this.toMapButton.gameObject, true);
			if (this.currentPanelType == WindowPanelUnlock.PanelType.Levels || this.currentPanelType == WindowPanelUnlock.PanelType.None)
			{
				NGUITools.SetActive(this.toMapButton.gameObject, true);
			}
			NGUITools.SetActive(this.MoneyPanel.gameObject, true);
			NGUITools.SetActive(this.FooterPanel.gameObject, true);
			NGUITools.SetActive(base.transform.FindChild("WindowBg").gameObject, true);
			NGUITools.SetActive(base.transform.FindChild("WindowPanelBackgroundAnchors").gameObject, true);
			if (this.upgradeScreen.worldMap != null)
			{
				this.upgradeScreen.worldMap.FadeOut();
			}
		}
		// Prev is shown by default; only the Units case hides it, as Units is the first tab.
		NGUITools.SetActive(this.prevButton.gameObject, true);
		// The next chain runs Units to Spells to Build to Hero to Levels, and prev reverses it.
		// Next on Levels loads the next unlocked level. Spells uses the equipment button and
		// container. Because onClick is reassigned, only the current panel's navigation stays
		// live.
		switch (panelType)
		{
		case WindowPanelUnlock.PanelType.Levels:
			NGUITools.SetActive(this.PanelContentsBuildScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsEquipmentScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsHeroScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsUnlocksScreen.gameObject, false);
			UIEventListener.Get(this.nextButton.gameObject).onClick = delegate(GameObject a)
			{
				UnityEngine.Debug.Log("Dolzhna bitj zagruzka novogo urovnja!");
				Session.LoadNextUnlockedLevel();
			};
			UIEventListener.Get(this.prevButton.gameObject).onClick = delegate(GameObject a)
			{
				this.UpdateHeroScreenButtons();
			};
			this.levelsButtonLabel.color = this.enabledColor;
			this.levelsButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header-active";
			break;
		case WindowPanelUnlock.PanelType.Hero:
			NGUITools.SetActive(this.PanelContentsBuildScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsEquipmentScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsHeroScreen.gameObject, true);
			NGUITools.SetActive(this.PanelContentsUnlocksScreen.gameObject, false);
			UIEventListener.Get(this.nextButton.gameObject).onClick = delegate(GameObject a)
			{
				this.UpdateLevelsScreenButtons();
			};
			UIEventListener.Get(this.prevButton.gameObject).onClick = delegate(GameObject a)
			{
				this.UpdateBuildScreenButtons();
			};
			if (this.heroButtonLabel != null)
			{
				this.heroButtonLabel.color = this.enabledColor;
			}
			if (this.heroButton != null)
			{
				this.heroButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header-active";
			}
			break;
		case WindowPanelUnlock.PanelType.Build:
			NGUITools.SetActive(this.PanelContentsBuildScreen.gameObject, true);
			NGUITools.SetActive(this.PanelContentsEquipmentScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsHeroScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsUnlocksScreen.gameObject, false);
			UIEventListener.Get(this.nextButton.gameObject).onClick = delegate(GameObject a)
			{
				this.UpdateHeroScreenButtons();
			};
			UIEventListener.Get(this.prevButton.gameObject).onClick = delegate(GameObject a)
			{
				this.UpdateUnlockSpellsScreenButtons();
			};
			this.buildButtonLabel.color = this.enabledColor;
			this.buildButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header-active";
			break;
		case WindowPanelUnlock.PanelType.Spells:
			NGUITools.SetActive(this.PanelContentsBuildScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsEquipmentScreen.gameObject, true);
			NGUITools.SetActive(this.PanelContentsHeroScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsUnlocksScreen.gameObject, false);
			UIEventListener.Get(this.nextButton.gameObject).onClick = delegate(GameObject a)
			{
				this.UpdateBuildScreenButtons();
			};
			UIEventListener.Get(this.prevButton.gameObject).onClick = delegate(GameObject a)
			{
				this.UpdateUnlockUnitsScreenButtons();
			};
			this.equipmentButtonLabel.color = this.enabledColor;
			this.equipmentButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header-active";
			break;
		case WindowPanelUnlock.PanelType.Units:
			NGUITools.SetActive(this.prevButton.gameObject, false);
			NGUITools.SetActive(this.PanelContentsBuildScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsEquipmentScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsHeroScreen.gameObject, false);
			NGUITools.SetActive(this.PanelContentsUnlocksScreen.gameObject, true);
			UIEventListener.Get(this.nextButton.gameObject).onClick = delegate(GameObject a)
			{
				this.UpdateUnlockSpellsScreenButtons();
			};
			this.unlocksButtonLabel.color = this.enabledColor;
			this.unlocksButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "panel-header-active";
			break;
		}
		this.currentPanelType = panelType;
	}

	public void UpdateHeroScreenButtons()
	{
		// CreatePanelHeader runs first so the hero container is active before the equipment screen
		// is shown or created.
		this.CreatePanelHeader(WindowPanelUnlock.PanelType.Hero, null, null);
		// A missing or destroyed screen clears the flag so it is rebuilt; an existing one just
		// refreshes its artifacts.
		if (this.EquipScreen == null)
		{
			this.panelContentsHeroScreenShown = false;
		}
		else
		{
			this.EquipScreen.ShowArtifacts();
		}
		if (!this.panelContentsHeroScreenShown)
		{
			this.panelContentsHeroScreenShown = true;
			if (this.EquipScreen == null)
			{
				this.EquipScreen = NGUITools.AddChild(this.PanelContentsHeroScreen.gameObject, this.EquipScreenPrefab.gameObject).GetComponent<EquipmentScreen>();
			}
		}
		// The position is reapplied on every visit, whether the screen is new or reused.
		this.EquipScreen.transform.localPosition = new Vector3(0f, -30f, -10f);
	}

	/// <summary>
	/// Builds one button per building role of the player's race, skipping None and Main.
	/// buttonIndex counts only created buttons, so positions stay contiguous. For example, with
	/// roles None, Main, A, B, C and B configured for another race, A gets index 0 and C gets index
	/// 1.
	/// </summary>
	public void UpdateBuildScreenButtons()
	{
		this.CreatePanelHeader(WindowPanelUnlock.PanelType.Build, null, null);
		if (!this.panelContentsBuildScreenShown)
		{
			this.panelContentsBuildScreenShown = true;
			int buttonIndex = 0;
			foreach (BuildingRole buildingRole in Enum.GetValues(typeof(BuildingRole)))
			{
				if (buildingRole != BuildingRole.None)
				{
					if (buildingRole != BuildingRole.Main)
					{
						BuildingKind buildingKind = BuildingsSetup.GetBuildingKind(Session.sessionPlayer.Race, buildingRole);
						BuildingConfig buildingConfig = BuildingsSetup.GetBuildingConfig(buildingKind);
						if (buildingConfig.UnitConfig.Race == Session.sessionPlayer.Race)
						{
							BuildingUnlockButton buildingUnlockButton = NGUITools.AddChild(this.PanelContentsBuildScreen.gameObject, this.BuildingUnlockButtonPrefab.gameObject).GetComponent<BuildingUnlockButton>();
							buildingUnlockButton.SetPositionIndex(buttonIndex);
							buildingUnlockButton.SetBuildingRole(buildingRole);
							buttonIndex++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Called each frame from Update and ignored while any popup is shown. Invoking the listener's
	/// onClick directly needs the UIEventListener that CreatePanelHeader and Start attach. Back
	/// goes to the map from any other tab and opens the menu when already on Levels.
	/// </summary>
	internal void ProcessInput()
	{
		if (!IngamePopup.PopupsShown())
		{
			if (Utils.GetKeyDown(KeyCode.RightArrow, false, false, false) && this.nextButton.isEnabled)
			{
				this.nextButton.GetComponent<UIEventListener>().onClick(this.nextButton.gameObject);
			}
			if (Utils.GetKeyDown(KeyCode.LeftArrow, false, false, false) && this.prevButton.isEnabled)
			{
				this.prevButton.GetComponent<UIEventListener>().onClick(this.prevButton.gameObject);
			}
			if (Utils.Back())
			{
				if (this.currentPanelType != WindowPanelUnlock.PanelType.Levels)
				{
					this.toMapButton.GetComponent<UIEventListener>().onClick(this.toMapButton.gameObject);
				}
				else
				{
					this.menuButton.GetComponent<UIEventListener>().onClick(this.menuButton.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// CreatePanelHeader fades the map in first; ManualStart then runs on every visit and needs
	/// upgradeScreen and its worldMap to be set.
	/// </summary>
	public void UpdateLevelsScreenButtons()
	{
		this.CreatePanelHeader(WindowPanelUnlock.PanelType.Levels, null, null);
		this.upgradeScreen.worldMap.ManualStart();
	}

	/// <summary>
	/// Spell buttons span all tiers in dictionary order, with one index running across tiers. For
	/// example, tier 1 with two spells and tier 2 with one give indices 0, 1, 2 and tierNr 1, 1, 2.
	/// </summary>
	public void UpdateUnlockSpellsScreenButtons()
	{
		Dictionary<int, List<SpellKind>> spells = TiersSetup.Spells[Session.sessionPlayer.Race];
		Dictionary<int, List<MonsterKind>> monsters = TiersSetup.Monsters[Session.sessionPlayer.Race];
		this.CreatePanelHeader(WindowPanelUnlock.PanelType.Spells, spells, monsters);
		if (!this.panelContentsEquipmentScreenShown)
		{
			this.panelContentsEquipmentScreenShown = true;
			int buttonIndex = 0;
			foreach (KeyValuePair<int, List<SpellKind>> tier in spells)
			{
				foreach (SpellKind spellKind in tier.Value)
				{
					SpellUnlockButton spellUnlockButton = NGUITools.AddChild(this.PanelContentsEquipmentScreen.gameObject, this.SpellUnlockButtonPrefab.gameObject).GetComponent<SpellUnlockButton>();
					spellUnlockButton.tierNr = tier.Key;
					spellUnlockButton.SetPositionIndex(buttonIndex);
					spellUnlockButton.SetSpellKind(spellKind);
					buttonIndex++;
				}
			}
		}
	}

	/// <summary>
	/// Same layout as the spells tab, using the race's monster tiers and the unlocks container.
	/// </summary>
	public void UpdateUnlockUnitsScreenButtons()
	{
		Dictionary<int, List<SpellKind>> spells = TiersSetup.Spells[Session.sessionPlayer.Race];
		Dictionary<int, List<MonsterKind>> monsters = TiersSetup.Monsters[Session.sessionPlayer.Race];
		this.CreatePanelHeader(WindowPanelUnlock.PanelType.Units, spells, monsters);
		if (!this.panelContentsUnlocksScreenShown)
		{
			this.panelContentsUnlocksScreenShown = true;
			int buttonIndex = 0;
			foreach (KeyValuePair<int, List<MonsterKind>> tier in monsters)
			{
				foreach (MonsterKind monsterKind in tier.Value)
				{
					UnitUnlockButton unitUnlockButton = NGUITools.AddChild(this.PanelContentsUnlocksScreen.gameObject, this.UnitUnlockButtonPrefab.gameObject).GetComponent<UnitUnlockButton>();
					unitUnlockButton.tierNr = tier.Key;
					unitUnlockButton.SetPositionIndex(buttonIndex);
					unitUnlockButton.SetMonsterKind(monsterKind);
					buttonIndex++;
				}
			}
		}
	}

	private void Update()
	{
		this.ProcessInput();
	}

	/// <summary>
	/// Unity's equality makes this null once the component is destroyed, so late resource callbacks
	/// return early. FindObjectsOfType returns only active objects, so buttons in a hidden tab
	/// container are not refreshed until they are active.
	/// </summary>
	public void NotifyResources()
	{
		if (this == null)
		{
			return;
		}
		DefaultUnlockButton[] unlockButtons = UnityEngine.Object.FindObjectsOfType(typeof(DefaultUnlockButton)) as DefaultUnlockButton[];
		foreach (DefaultUnlockButton defaultUnlockButton in unlockButtons)
		{
			defaultUnlockButton.GetNewState();
		}
	}

	/// <summary>
	/// Only the menu is resynced, and only after Start has created it.
	/// </summary>
	public void Resize()
	{
		if (this.unlockScreenMenu != null)
		{
			this.unlockScreenMenu.SyncFullScreen();
		}
	}
}
