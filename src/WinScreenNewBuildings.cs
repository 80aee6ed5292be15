/*
 * Shows a popup with a row of tiles for one reward category: buildings, units, spells or
 * artifacts, each with a level. SetType stores the category and sets the header, the close label
 * and, when the integration service can share, a share button that replaces the close button. When
 * the base popup's start animation finishes, AfterStartAnimation turns the matching collection
 * into tiles. Each AddButton overload creates a tile from newItemPrefab, fills its icon, name,
 * level badge and click popup, then lays out every tile again. The collections must be filled
 * before AfterStartAnimation runs; the share handler reads them again at click time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WinScreenNewBuildings : IngamePopup
{
	/// <summary>
	/// Each New/Upgraded pair uses the same collection and tile code. The pair differs only in
	/// header text and in whether sharing posts an upgrade or an unlock.
	/// </summary>
	public enum EventType
	{
		NewBuildings, UpgradedBuildings, NewUnits, NewSpells, UpgradedUnits, UpgradedSpells, NewArtifacts, BrokenArtifacts
	}

	public Transform newItemPrefab;
	public UIPanel Logo;
	public UIPanel FrontPanel;
	public GameObject ButtonPanel;
	public UILabel HeaderName1;
	public UILabel HeaderName2;
	public UILabel CloseButtonLabel;
	public GameObject shareButton;
	/// <summary>
	/// Set by SetType and read in AfterStartAnimation and inside the share click handler, so the
	/// handler uses whatever value is current when clicked.
	/// </summary>
	private EventType eventType;
	/// <summary>
	/// Tiles in the order they were added; a tile's index here sets its x position in every
	/// relayout.
	/// </summary>
	private List<Transform> allButtons = new List<Transform>();
	private const float ButtonGap = 10f;
	private const float ButtonW = 110f;
	internal List<Artifact> artifactList = new List<Artifact>();
	/// <summary>
	/// Each dictionary value is the level shown on the tile's badge, and for upgrade types it is
	/// also the value passed to ShareUpgrade.
	/// </summary>
	internal Dictionary<BuildingKind, int> buildingList = new Dictionary<BuildingKind, int>();
	internal Dictionary<MonsterKind, int> unitList = new Dictionary<MonsterKind, int>();
	internal Dictionary<SpellKind, int> spellList = new Dictionary<SpellKind, int>();

	public void StartBuildingsAnimation()
	{
		foreach (var building in buildingList)
			AddButton(building.Key, building.Value);
	}

	public void StartUnitsAnimation()
	{
		foreach (var unit in unitList)
			AddButton(unit.Key, unit.Value);
	}

	public void StartSpellsAnimation()
	{
		foreach (var spell in spellList)
			AddButton(spell.Key, spell.Value);
	}

	public void StartArtifactAnimation()
	{
		// Artifact.Level is cast to int so it can use the same level badge as the other kinds.
		foreach (Artifact artifact in artifactList)
			AddButton(artifact, (int) artifact.Level);
	}

	/// <summary>
	/// Types that share a collection produce identical tiles. Any type not listed adds no tiles.
	/// </summary>
	protected override void AfterStartAnimation()
	{
		switch (eventType)
		{
			case EventType.NewBuildings:
			case EventType.UpgradedBuildings:
				StartBuildingsAnimation();
				break;
			case EventType.NewUnits:
			case EventType.UpgradedUnits:
				StartUnitsAnimation();
				break;
			case EventType.NewSpells:
			case EventType.UpgradedSpells:
				StartSpellsAnimation();
				break;
			case EventType.NewArtifacts:
			case EventType.BrokenArtifacts:
				StartArtifactAnimation();
				break;
		}
	}

	private void SetLevel(Transform itemPanel, int level)
	{
		// Only levels of 2 or more show "N [level]"; 0, 1 and negative values hide both the count
		// label and its panel.
		if (level > 1)
			itemPanel.FindChild("LabelCount").GetComponent<UILabel>().text = level + " [level]";
		else
		{
			NGUITools.SetActive (itemPanel.FindChild ("LabelCount").gameObject, false);
			NGUITools.SetActive (itemPanel.FindChild ("QtyPanel").gameObject, false);
		}
	}

	internal void AddButton(BuildingKind buildingKind, int level)
	{
		// The prefab instance is parented under ButtonPanel, so the tile positions set below are
		// relative to that panel.
		Transform button = NGUITools.AddChild(ButtonPanel, newItemPrefab.gameObject).transform;
		SetLevel(button.FindChild("ItemPanel"), level);
		button.FindChild("ItemPanel").FindChild("Sprite").GetComponent<UISprite>().spriteName = Utils.GetSpriteName(buildingKind, "icon90");
		button.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(buildingKind.ToString());
		// The lambda captures buildingKind, so each tile opens the popup for its own building,
		// parented to this popup.
		UIEventListener.Get(button.gameObject).onClick = (go) => GuiBase.ShowSmallBuildingPopup(transform, buildingKind, Session.sessionPlayer, null);
		var timer = button.FindChild("ItemPanel").FindChild("TimeoutPanel");
		// Only artifact tiles use the timeout panel, so it is hidden here.
		NGUITools.SetActive(timer.gameObject, false);

		allButtons.Add(button);
		// max is the index of the last tile; with 5 tiles max is 4 and the width is max(511, 5*120
		// - 10 + 75) = 665. With 3 tiles it is 425, so the 511 floor applies.
		float max = allButtons.Count - 1;
		var panelW = Math.Max(511, (max + 1) * 120f - ButtonGap + 75);
		// The background scales to the new width over 0.3 s; its height stays at 330.
		TweenScale.Begin(ButtonPanel.transform.FindChild("PanelBackground").gameObject, 0.3f, new Vector2(panelW, 330));
		var i = 0;
		foreach (var btn in allButtons)
		{
			// The row is centred on x = 0 with a 120 step. With 3 tiles (max 2), 5*2%2 = 0, giving
			// -120, 0, 120. With 2 tiles (max 1), 5%2 = 1, giving -61, 59. Every earlier tile is
			// re-tweened on each add.
			SetButtonPosition(btn, new Vector2((i - max / 2) * 120f - 5 * max % 2, -24));
			i++;
		}
	}

	/// <summary>
	/// Same steps as the building overload, but the tile opens the spell popup.
	/// </summary>
	internal void AddButton(SpellKind kind, int level)
	{
		Transform button = NGUITools.AddChild(ButtonPanel, newItemPrefab.gameObject).transform;
		SetLevel(button.FindChild("ItemPanel"), level);
		button.FindChild("ItemPanel").FindChild("Sprite").GetComponent<UISprite>().spriteName = Utils.GetSpriteName(kind, "icon90");
		button.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(kind.ToString());
		UIEventListener.Get(button.gameObject).onClick = (go) => GuiBase.ShowSmallSpellPopup(transform, kind, Session.sessionPlayer, null);
		var timer = button.FindChild("ItemPanel").FindChild("TimeoutPanel");
		NGUITools.SetActive(timer.gameObject, false);

		allButtons.Add(button);
		float max = allButtons.Count - 1;
		var panelW = Math.Max(511, (max + 1) * 120f - ButtonGap + 75);
		TweenScale.Begin(ButtonPanel.transform.FindChild("PanelBackground").gameObject, 0.3f, new Vector2(panelW, 330));
		var i = 0;
		foreach (var btn in allButtons)
		{
			SetButtonPosition(btn, new Vector2((i - max / 2) * 120f - 5 * max % 2, -24));
			i++;
		}
	}

	/// <summary>
	/// Same steps as the building overload, but the tile opens the unit popup.
	/// </summary>
	internal void AddButton(MonsterKind kind, int level)
	{
		Transform button = NGUITools.AddChild(ButtonPanel, newItemPrefab.gameObject).transform;
		SetLevel(button.FindChild("ItemPanel"), level);
		button.FindChild("ItemPanel").FindChild("Sprite").GetComponent<UISprite>().spriteName = Utils.GetSpriteName(kind, "icon90");
		button.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(kind.ToString());
		UIEventListener.Get(button.gameObject).onClick = (go) => GuiBase.ShowSmallUnitPopup(transform, kind, Session.sessionPlayer, null);
		var timer = button.FindChild("ItemPanel").FindChild("TimeoutPanel");
		NGUITools.SetActive(timer.gameObject, false);

		allButtons.Add(button);
		float max = allButtons.Count - 1;
		var panelW = Math.Max(511, (max + 1) * 120f - ButtonGap + 75);
		TweenScale.Begin(ButtonPanel.transform.FindChild("PanelBackground").gameObject, 0.3f, new Vector2(panelW, 330));
		var i = 0;
		foreach (var btn in allButtons)
		{
			SetButtonPosition(btn, new Vector2((i - max / 2) * 120f - 5 * max % 2, -24));
			i++;
		}
	}

	/// <summary>
	/// Unlike the other overloads, the sprite name is the ArtifactKind string itself rather than a
	/// Utils.GetSpriteName lookup.
	/// </summary>
	internal void AddButton(Artifact artifact, int level)
	{
		Transform button = NGUITools.AddChild(ButtonPanel, newItemPrefab.gameObject).transform;
		SetLevel(button.FindChild("ItemPanel"), level);
		button.FindChild("ItemPanel").FindChild("Sprite").GetComponent<UISprite>().spriteName = artifact.ArtifactKind.ToString();
		button.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(artifact.ArtifactKind.ToString());
		var timer = button.FindChild("ItemPanel").FindChild("TimeoutPanel");
		// Only this overload checks whether the prefab has a timeout panel before using it.
		if (timer != null)
		{
			// ExpireAfter is called twice, once for the test and once for the timer, so the timer
			// gets a second, separate read of the value.
			if (artifact.ExpireAfter() > 0)
			{
				NGUITools.SetActive(timer.gameObject, true);
				var countDown = timer.FindChild("Timer").GetComponent<CountDown>();
				countDown.SetTimer(artifact.ExpireAfter());
				// When the countdown ends it calls Destroy on this artifact; the tile itself is
				// not removed here.
				countDown.action = artifact.Destroy;
			}
			else
				NGUITools.SetActive(timer.gameObject, false);
		}
		// Artifact tiles open the artifact menu rather than a small info popup.
		UIEventListener.Get(button.gameObject).onClick = (go) => GuiBase.ShowArtifactMenuPopup(transform, artifact);

		allButtons.Add(button);
		float max = allButtons.Count - 1;
		var panelW = Math.Max(511, (max + 1) * 120f - ButtonGap + 75);
		TweenScale.Begin(ButtonPanel.transform.FindChild("PanelBackground").gameObject, 0.3f, new Vector2(panelW, 330));
		var i = 0;
		foreach (var btn in allButtons)
		{
			SetButtonPosition(btn, new Vector2((i - max / 2) * 120f - 5 * max % 2, -24));
			i++;
		}
	}

	private void SetButtonPosition(Transform button, Vector2 position, bool instant = false)
	{
		// Every call adds the tile's panel to the inherited panels list, including for tiles
		// already laid out earlier.
		panels.Add(button.GetComponentInChildren<UIPanel>());
		if (instant)
			button.localPosition = position;
		else
		{
			// Without instant, the tile slides vertically from y = 0 to its target y at the same
			// x, and its panel fades from alpha 0 to 1 over 0.3 s.
			var pos = TweenPosition.Begin(button.gameObject, 0.3f, position);
			pos.from = new Vector2(position.x, 0);
			var alpha = TweenAlpha.Begin(button.GetComponentInChildren<UIPanel>().gameObject, 0.3f, 1);
			alpha.from = 0f;
		}
	}

	public void SetType(EventType newEventType)
	{
		eventType = newEventType;
		// BrokenArtifacts is the only type that gets the plain "Close" label; all others use the
		// "GetBuildings" key.
		if (eventType == EventType.BrokenArtifacts)
			CloseButtonLabel.text = Localization.Localize("Close");
		else
			CloseButtonLabel.text = Localization.Localize("GetBuildings");
		switch (eventType)
		{
			case EventType.NewBuildings:
				HeaderName1.text = Localization.Localize("NewBuildingsAvailable1");
				HeaderName2.text = Localization.Localize("NewBuildingsAvailable2");
				break;
			case EventType.UpgradedBuildings:
				HeaderName1.text = Localization.Localize("NewBuildingsUpgradesAvailable1");
				HeaderName2.text = Localization.Localize("NewBuildingsUpgradesAvailable2");
				break;
			case EventType.NewArtifacts:
				HeaderName1.text = Localization.Localize("NewArtifactsAvailable1");
				HeaderName2.text = Localization.Localize("NewArtifactsAvailable2");
				break;
			case EventType.BrokenArtifacts:
				HeaderName1.text = Localization.Localize("BrokenArtifactsAvailable1");
				HeaderName2.text = Localization.Localize("BrokenArtifactsAvailable2");
				break;
			case EventType.NewUnits:
				HeaderName1.text = Localization.Localize("NewUnitsAvailable1");
				HeaderName2.text = Localization.Localize("NewUnitsAvailable2");
				break;
			case EventType.UpgradedUnits:
				HeaderName1.text = Localization.Localize("NewUnitsUpgradesAvailable1");
				HeaderName2.text = Localization.Localize("NewUnitsUpgradesAvailable2");
				break;
			case EventType.NewSpells:
				HeaderName1.text = Localization.Localize("NewSpellsAvailable1");
				HeaderName2.text = Localization.Localize("NewSpellsAvailable2");
				break;
			case EventType.UpgradedSpells:
				HeaderName1.text = Localization.Localize("NewSpellsUpgradesAvailable1");
				HeaderName2.text = Localization.Localize("NewSpellsUpgradesAvailable2");
				break;
		}

		// This covers every type except BrokenArtifacts. The share button is set up only when an
		// integration service exists and reports CanShare.
		if ((eventType == EventType.UpgradedBuildings || eventType == EventType.UpgradedUnits || eventType == EventType.UpgradedSpells
				|| eventType == EventType.NewBuildings || eventType == EventType.NewUnits || eventType == EventType.NewSpells || eventType == EventType.NewArtifacts)
			&& Session.IntegrationService != null && Session.IntegrationService.CanShare())
		{
			string icon = Session.IntegrationService.GetPartnerCurrencyIcon();
			// When the service gives an empty icon name, the icon is hidden instead of showing a
			// blank sprite.
			if (icon != string.Empty)
				shareButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = icon;
			else
				NGUITools.SetActive(shareButton.transform.FindChild("Icon").gameObject, false);

			// The close button is hidden, so the share button becomes the way to dismiss the
			// popup, since its handler ends with Close.
			NGUITools.SetActive(CloseButton.gameObject, false);
			NGUITools.SetActive(shareButton, true);

			Utils.SetEnabled(shareButton.transform, true);
			// The switch reads eventType when clicked. Upgrade types send each key with its level,
			// New types send only the keys, and NewArtifacts sends each artifact object.
			UIEventListener.Get(shareButton.gameObject).onClick = (go) => {
				switch (eventType)
				{
					case EventType.UpgradedBuildings:
						if (buildingList != null)
							foreach (var asset in buildingList)
								Session.IntegrationService.ShareUpgrade(asset.Key, asset.Value);
						break;
					case EventType.UpgradedUnits:
						if (unitList != null)
							foreach (var asset in unitList)
								Session.IntegrationService.ShareUpgrade(asset.Key, asset.Value);
						break;
					case EventType.UpgradedSpells:
						if (spellList != null)
							foreach (var asset in spellList)
								Session.IntegrationService.ShareUpgrade(asset.Key, asset.Value);
						break;

					case EventType.NewBuildings:
						if (buildingList != null)
							foreach (var asset in buildingList)
								Session.IntegrationService.ShareUnlock(asset.Key);
						break;
					case EventType.NewUnits:
						if (unitList != null)
							foreach (var asset in unitList)
								Session.IntegrationService.ShareUnlock(asset.Key);
						break;
					case EventType.NewSpells:
						if (spellList != null)
							foreach (var asset in spellList)
								Session.IntegrationService.ShareUnlock(asset.Key);
						break;

					case EventType.NewArtifacts:
						if (artifactList != null)
							foreach (var asset in artifactList)
								Session.IntegrationService.ShareCollectArtifact(asset);
						break;
				}

				// Close runs after all share calls, and also runs for a type with no matching
				// case.
				Close();
			};
		}
	}
}
