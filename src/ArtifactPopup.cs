/*
 * Shows the result of an artifact, building or spell action, with texts and a header icon from the
 * caller, a repair button and a share button that closes the popup and then shares. The set
 * methods store the subject (artifact, or building or spell kind plus level), and SetText stores
 * the type that Share later switches on. The click handlers read these fields only when clicked,
 * so the subject can be set before or after SetText.
 */
using System;
using UnityEngine;

/// <summary>
/// Result notice for an artifact, building or spell action: the caller supplies the texts and
/// header icon; the type picks what the share button publishes.
/// </summary>
public class ArtifactPopup : IngamePopup
{
	public enum PopupType
	{
		ArtifactRepairDone,
		ArtifactRepairFailed,
		ArtifactFullyRepaired,
		ArtifactSharpenDone,
		ArtifactSharpenFailed,
		ArtifactSharpenRepair,
		ArtifactSharpenMaxLevel,
		ArtifactSellDone,
		ArtifactSellFailed,
		ArtifactEquipFailed,
		BuildingUnlock,
		BuildingUpgrade,
		SpellUnlock,
		SpellUpgrade
	}

	public UILabel Header;
	public UILabel Descr;
	public UISprite HeaderIcon;
	public UISprite Icon;
	public UILabel lvlLabel;
	public UIButton RepairButton;
	public UIImageButton ShareButton;
	public UISprite ShareIcon;

	/// <summary>
	/// Passed to the repair popup that the repair button opens.
	/// </summary>
	internal Action onRepairSuccess;

	private PopupType popupType;
	private Artifact artifact;
	private BuildingKind buildingKind;
	private SpellKind spellKind;
	private int level;

	/// <summary>
	/// A null artifact leaves the previous artifact, icon and level text as they were.
	/// </summary>
	internal void SetArtifact(Artifact artifact)
	{
		if (artifact != null)
		{
			this.artifact = artifact;
			Icon.spriteName = artifact.ArtifactKind.ToString();
			lvlLabel.text = artifact.Level.ToString();
		}
	}

	internal void SetBuilding(BuildingKind kind, int level)
	{
		buildingKind = kind;
		SetSubject(Utils.GetSpriteName(kind, "icon90"), level);
	}

	internal void SetSpell(SpellKind kind, int level)
	{
		spellKind = kind;
		SetSubject(Utils.GetSpriteName(kind, "icon90"), level);
	}

	/// <summary>
	/// Shared by buildings and spells: both show an "icon90" sprite and keep the level for an
	/// upgrade share.
	/// </summary>
	private void SetSubject(string sprite, int level)
	{
		this.level = level;
		Icon.spriteName = sprite;
		lvlLabel.text = level.ToString();
	}

	internal void SetText(PopupType type, string header, string descr, string iconName, bool showRepair = false, bool showShare = false)
	{
		popupType = type;
		Header.text = header;
		Descr.text = descr;
		HeaderIcon.spriteName = iconName;

		// The repair handler is assigned even when the button is hidden. Assignment replaces any
		// handler from an earlier call.
		NGUITools.SetActive(RepairButton.gameObject, showRepair);
		UIEventListener.Get(RepairButton.gameObject).onClick = delegate(GameObject go)
		{
			GuiBase.OpenRepairPopup(transform, artifact, null, onRepairSuccess);
			Close();
		};

		// The button shows only when the caller asks and the integration service can share.
		bool share = showShare && Session.IntegrationService.CanShare();
		NGUITools.SetActive(ShareButton.gameObject, share);
		if (share)
		{
			ShareIcon.spriteName = Session.IntegrationService.GetPartnerCurrencyIcon();
			UIEventListener.Get(ShareButton.gameObject).onClick = delegate(GameObject go)
			{
				// The popup closes before the share call is made.
				Close();
				Share();
			};
		}
	}

	private void Share()
	{
		// Every Artifact* type falls to the default and shares the stored artifact.
		switch (popupType)
		{
			case PopupType.BuildingUnlock:
				Session.IntegrationService.ShareUnlock(buildingKind);
				break;
			case PopupType.BuildingUpgrade:
				Session.IntegrationService.ShareUpgrade(buildingKind, level);
				break;
			case PopupType.SpellUnlock:
				Session.IntegrationService.ShareUnlock(spellKind);
				break;
			case PopupType.SpellUpgrade:
				Session.IntegrationService.ShareUpgrade(spellKind, level);
				break;
			default:
				Session.IntegrationService.ShareCollectArtifact(artifact);
				break;
		}
	}
}
