/*
 * Drives the equip button of the artifact screen: it equips or unequips a bound artifact or the
 * one being dragged, or, when neither exists, toggles the shared Equip slot mode. It shares the
 * static StandartItemSlot state (SlotMode, draggedArtifact, modeAction) with the repair, sell and
 * sharpen buttons, so entering one button's mode replaces another's. Equipping first changes
 * Session.sessionPlayer, then saves, then updates EquipmentScreen and refreshes all buttons.
 */
using UnityEngine;

public class EquipButton : MonoBehaviour {

	public UISprite backgroundSprite;
	public UISprite iconSprite;
	public UILabel equipLabel;

	/// <summary>
	/// Slot the dragged artifact came from, remembered by Equip so that slot can be redrawn after a
	/// successful equip.
	/// </summary>
	private StandartItemSlot CurrentSlot;
	private Artifact currentArtifact;
	internal ArtifactMenuPopup parentPopup;

	public UILabel buttonName;
	public UILabel buttonPrice;

	void Start()
	{

		UpdateSlotMode();
	}

	internal void UpdateSlotMode()
	{
		// The highlighted look appears only with no bound artifact while the shared mode is Equip;
		// a bound artifact always gets the passive look with an equip or unequip label.
		if (currentArtifact == null)
		{
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Equip)
			{
				EquipModeOn();
			}
			else
			{
				EquipModeOff();
			}
		}
		else
		{
			EquipModeOff();
		}
		
		if (buttonName != null)
		{
			Artifact currentArt = currentArtifact ?? StandartItemSlot.draggedArtifact;
			float time = 0.01f;
			// Over 0.01 s the name label moves from y -27 to 27 and the price label from 27 to -27
			// while fading in, so both labels snap into place almost at once.
			TweenPosition.Begin(buttonName.gameObject, time, new Vector2(0, 27)).from = new Vector2(0, -27);
			TweenPosition.Begin(buttonPrice.gameObject, time, new Vector2(0, -27)).from = new Vector2(0, 27);
			TweenAlpha.Begin(buttonPrice.gameObject, time, 1).from = 0;
			if (currentArt != null)
			{
				// The button is disabled for an artifact that cannot be equipped; the price text
				// ends up empty in every branch.
				if (currentArt.CanBeEquipped())
				{
					this.transform.SetEnabled(true);
					buttonPrice.text = "";
				}
				else
				{
					this.transform.SetEnabled(false);
					buttonPrice.text = string.Empty;
				}
			}
			else
			{
				this.transform.SetEnabled(true);
				buttonPrice.text = "";
			}
		}
	}



	void OnClick()
	{
		if (currentArtifact != null || StandartItemSlot.draggedArtifact != null)
		{
			if (currentArtifact == null)
			{
				Equip();
			}
			else
			{
				Equip(currentArtifact);
			}

			// If Equip mode is still active, rebinding with null picks up the current dragged
			// artifact, which a successful equip has just cleared, and redraws.
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Equip)
			{
				Debug.Log("Setting artifact to nullll!");
				SetArtifact(null);
			}
		}
		else
		{
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Equip)
			{
				StandartItemSlot.SlotMode = StandartItemSlot.ItemSlotMode.Menu;
				EquipModeOff();
			}
			else
			{
				StandartItemSlot.SlotMode = StandartItemSlot.ItemSlotMode.Equip;
				// Registers Equip on the dragged artifact as the shared action for Equip mode,
				// replacing any action set by another button.
				StandartItemSlot.modeAction = () =>
					{
						Equip();
					};
				EquipModeOn();
			}
		}
	}

	void EquipModeOff()
	{
		Artifact currentArt = currentArtifact ?? StandartItemSlot.draggedArtifact;

		backgroundSprite.spriteName = "flat-button-passive";
		if (currentArt != null)
		{
			// This is the same test Equip uses to pick its direction, so the label shows what a
			// click will do.
			if (Session.sessionPlayer.IsEquipped(currentArt) || (currentArt.CurrentSlot != null && currentArt.CurrentSlot.slot != ArtifactSlot.Backpack)) 
			{
				equipLabel.text = Localization.Localize("UnequipArtifact");
				iconSprite.spriteName = "unequip-blue";
			} else 
			{
				equipLabel.text = Localization.Localize("EquipArtifact");
				iconSprite.spriteName = "equip-blue";
			}
		}
		else
		{
			equipLabel.text = Localization.Localize("EquipArtifact");
			iconSprite.spriteName = "equip-blue";
		}
		iconSprite.MakePixelPerfect ();
	}
	
	void EquipModeOn()
	{
		
		equipLabel.text = Localization.Localize("EquipArtifact");
		backgroundSprite.spriteName = "flat-button-hover";
		iconSprite.spriteName = "equip-blue";
		iconSprite.MakePixelPerfect ();
	}
	
	internal void SetArtifact(Artifact item = null)
	{
		currentArtifact = item;
		if (item == null)
		{
			currentArtifact = StandartItemSlot.draggedArtifact;
		}
		UpdateSlotMode();
	}

	void Equip(Artifact item = null)
	{
		if (item == null) 
		{
			item = StandartItemSlot.draggedArtifact;
			if (item != null)
			{
				this.CurrentSlot = item.CurrentSlot;
			}
		}

		var artifact = item;

		if (artifact == null)
		{
			Debug.Log("currentArtifact is null");
			return;
		}
		var isEquipped = Session.sessionPlayer.IsEquipped(artifact);
		// An artifact counts as worn if the player reports it equipped or it sits in any slot
		// other than Backpack; such an artifact is unequipped instead.
		if (isEquipped || (artifact.CurrentSlot != null && artifact.CurrentSlot.slot != ArtifactSlot.Backpack)) 
		{
			Debug.Log("!Unequipping: " + artifact);

			Session.sessionPlayer.UnequipArtifact(artifact);
			Session.SoftSave();
			EquipmentScreen.UnequipArtifact(artifact);
		}
		else
		{
			Debug.Log("!Equipping: " + artifact);
			// Visuals change only after EquipArtifact reports success; on false the failure popup
			// is shown and nothing is saved.
			if (Session.sessionPlayer.EquipArtifact (artifact)) {
				Session.SoftSave();

				EquipmentScreen equipScreen = (EquipmentScreen)FindObjectOfType (typeof(EquipmentScreen));
				EquipmentSlot slot = EquipmentScreen.GetFreeSlot (item.GetSlot ());
				if (slot != null)
				{
					equipScreen.Equip (item, slot);
					// The drag is cleared only when a free visual slot was found.
					StandartItemSlot.SetDraggedArtifact(null);
				} else 
				{
					Debug.Log ("No place for visual enquip!!!");
				}

				if (CurrentSlot != null)
				{
					CurrentSlot.UpdateArtifact();
				}

				EquipmentScreen.UpdateButtons();
				return;
			} else 
			{
				Debug.Log ("No place for equip!");
				GuiBase.ShowArtifactPopup(parentPopup != null ? parentPopup.transform : transform, artifact, null, ArtifactPopup.PopupType.ArtifactEquipFailed, Localization.Localize("EquipFailed"), Localization.Localize("EquipFailedDescr"), "equip-blue", false, false);
				return;
			}

		}
	}
	
	void OnDrop(GameObject go)
	{
		if (StandartItemSlot.draggedArtifact != null) 
		{
			Debug.Log("ondrop" + StandartItemSlot.draggedArtifact.ArtifactKind);
			// Dropping toggles the artifact's equip state at once, whatever the current slot mode.
			Equip();
		}
	}

}
