/*
 * Shows a popup that lists newly available buildings, units and spells together as tiles.
 * AfterStartAnimation adds tiles from all three lists whatever the type, then SortButtons lays
 * them out once and resizes the background. SetType only chooses the header text and, for
 * UnlockedBuildings when the integration service can share, swaps the close button for a share
 * button. That share button posts each building unlock and then closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WinScreenNewItemsAvailable : IngamePopup
{
	public enum EventType
	{
		/// <summary>
		/// Only the header keys and the share button depend on this type; the tiles come from all
		/// three lists.
		/// </summary>
		NewBuildings, UnlockedBuildings, NewUnits, NewSpells
	}

	public Transform newItemPrefab;
	public UIPanel Logo;
	public UIPanel FrontPanel;
	public GameObject ButtonPanel;
	public UILabel HeaderName1;
	public UILabel HeaderName2;
	public GameObject shareButton;
	private EventType eventType;
	private List<Transform> allButtons = new List<Transform>();
	/// <summary>
	/// Plain lists with no levels, so every tile is added with level 0.
	/// </summary>
	internal List<BuildingKind> buildingList = new List<BuildingKind>();
	internal List<SpellKind> spellList = new List<SpellKind>();
	internal List<MonsterKind> unitList = new List<MonsterKind>();

	public void StartBuildingsAnimation()
	{
		if (buildingList != null)
			foreach (var building in buildingList)
				AddButton(building, 0);
	}

	public void StartUnitsAnimation()
	{
		if (unitList != null)
			foreach (var unit in unitList)
				AddButton(unit, 0);
	}

	public void StartSpellsAnimation()
	{
		if (spellList != null)
			foreach (var spell in spellList)
				AddButton(spell, 0);
	}

	protected override void AfterStartAnimation()
	{
		// All three lists are turned into tiles in this fixed order before any layout happens.
		StartBuildingsAnimation();
		StartUnitsAnimation();
		StartSpellsAnimation();

		// Layout runs once after every tile exists, unlike adding one tile at a time with a
		// relayout on each add.
		SortButtons();
	}

	private void SetLevel(Transform itemPanel, int level)
	{
		// Callers here always pass 0, so the count label and quantity panel are always hidden.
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
		Transform button = NGUITools.AddChild(ButtonPanel, newItemPrefab.gameObject).transform;
		SetLevel(button.FindChild("ItemPanel"), level);
		button.FindChild("ItemPanel").FindChild("Sprite").GetComponent<UISprite>().spriteName = Utils.GetSpriteName(buildingKind, "icon90");
		button.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(buildingKind.ToString());
		var timer = button.FindChild("ItemPanel").FindChild("TimeoutPanel");
		NGUITools.SetActive(timer.gameObject, false);

		// The captured buildingKind makes each tile open the popup for its own building.
		UIEventListener.Get(button.gameObject).onClick = (go) => GuiBase.ShowSmallBuildingPopup(transform, buildingKind, Session.sessionPlayer, null);

		allButtons.Add(button);
	}

	internal void AddButton(MonsterKind monsterKind, int level)
	{
		Transform button = NGUITools.AddChild(ButtonPanel, newItemPrefab.gameObject).transform;
		SetLevel(button.FindChild("ItemPanel"), level);
		button.FindChild("ItemPanel").FindChild("Sprite").GetComponent<UISprite>().spriteName = Utils.GetSpriteName(monsterKind, "icon90");
		button.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(monsterKind.ToString());
		var timer = button.FindChild("ItemPanel").FindChild("TimeoutPanel");
		NGUITools.SetActive(timer.gameObject, false);
		UIEventListener.Get(button.gameObject).onClick = (go) => GuiBase.ShowSmallUnitPopup(transform, monsterKind, Session.sessionPlayer, null);

		allButtons.Add(button);
	}

	internal void AddButton(SpellKind spellKind, int level)
	{
		Transform button = NGUITools.AddChild(ButtonPanel, newItemPrefab.gameObject).transform;
		SetLevel(button.FindChild("ItemPanel"), level);
		button.FindChild("ItemPanel").FindChild("Sprite").GetComponent<UISprite>().spriteName = Utils.GetSpriteName(spellKind, "icon90");
		button.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize(spellKind.ToString());
		var timer = button.FindChild("ItemPanel").FindChild("TimeoutPanel");
		NGUITools.SetActive(timer.gameObject, false);
		UIEventListener.Get(button.gameObject).onClick = (go) => GuiBase.ShowSmallSpellPopup(transform, spellKind, Session.sessionPlayer, null);

		allButtons.Add(button);
	}

	private void SortButtons()
	{
		const float buttonGap = 10f;
		const float buttonW = 120f;
		// With 4 tiles, max = 3 and width = max(511, 4*120 - 10 + 75) = 545. With no tiles, max =
		// -1 and the 511 floor gives the width.
		float max = allButtons.Count - 1;
		var panelW = Math.Max(511, (max + 1) * buttonW - buttonGap + 75);
		TweenScale.Begin(ButtonPanel.transform.FindChild("PanelBackground").gameObject, 0.3f, new Vector2(panelW, 330));
		var i = 0;
		foreach (var btn in allButtons)
		{
			// With max 3, 5*3%2 = 1, so x = -181, -61, 59, 179. Odd counts get no 1-unit shift:
			// with 3 tiles the positions are -120, 0, 120.
			SetButtonPosition(btn, new Vector2((i - max / 2) * buttonW - 5 * max % 2, -24));
			i++;
		}
	}

	private void SetButtonPosition(Transform button, Vector2 position, bool instant = false)
	{
		// Each tile's panel is added to the inherited panels list when it is positioned.
		panels.Add(button.GetComponentInChildren<UIPanel>());
		if (instant)
			button.localPosition = position;
		else
		{
			var pos = TweenPosition.Begin(button.gameObject, 0.3f, position);
			// The tile starts at y = 0 in its final column and slides to y = -24 while fading in.
			pos.from = new Vector2(position.x, 0);
			var alpha = TweenAlpha.Begin(button.GetComponentInChildren<UIPanel>().gameObject, 0.3f, 1);
			alpha.from = 0f;
		}
	}

	public void SetType(EventType newEventType)
	{
		eventType = newEventType;
		switch (eventType)
		{
			case EventType.NewBuildings:
				HeaderName1.text = Localization.Localize("NewBuildingsAvailableToUnlock1");
				HeaderName2.text = Localization.Localize("NewBuildingsAvailableToUnlock2");
				break;
			case EventType.UnlockedBuildings:
				HeaderName1.text = Localization.Localize("NewBuildingsAvailable1");
				HeaderName2.text = Localization.Localize("NewBuildingsAvailable2");
				break;
			case EventType.NewUnits:
				HeaderName1.text = Localization.Localize("NewUnitsAvailableToUnlock1");
				HeaderName2.text = Localization.Localize("NewUnitsAvailableToUnlock2");
				break;
			case EventType.NewSpells:
				HeaderName1.text = Localization.Localize("NewSpellsAvailableToUnlock1");
				HeaderName2.text = Localization.Localize("NewSpellsAvailableToUnlock2");
				break;
		}

		// UnlockedBuildings is the only type that offers sharing; the other types keep the close
		// button.
		if (eventType == EventType.UnlockedBuildings && Session.IntegrationService != null && Session.IntegrationService.CanShare())
		{
			string icon = Session.IntegrationService.GetPartnerCurrencyIcon();
			if (icon != string.Empty)
				shareButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = icon;
			else
				NGUITools.SetActive(shareButton.transform.FindChild("Icon").gameObject, false);

			NGUITools.SetActive(CloseButton.gameObject, false);
			NGUITools.SetActive(shareButton, true);

			Utils.SetEnabled(shareButton.transform, true);
			// The handler shares each building in buildingList as an unlock, then closes the
			// popup.
			UIEventListener.Get(shareButton.gameObject).onClick = (go) => {
				switch (eventType)
				{
					case EventType.UnlockedBuildings:
						if (buildingList != null)
							foreach (var asset in buildingList)
								Session.IntegrationService.ShareUnlock(asset);
						break;
				}

				Close();
			};
		}
	}
}
