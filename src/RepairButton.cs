/*
 * Repair button built like EquipButton: with a bound or dragged artifact it opens the repair
 * popup, otherwise it toggles the shared Repair slot mode. The price label shows that artifact's
 * repair cost, and the button is disabled when CanRepair returns false.
 */
using UnityEngine;

public class RepairButton : MonoBehaviour {

	public UISprite backgroundSprite;
	public UISprite iconSprite;
	private Artifact currentArtifact;
	internal IngamePopup parentPopup;

	public UILabel buttonName;
	public UILabel buttonPrice;



	void Start()
	{
		
		UpdateSlotMode();
	}
	
	internal void UpdateSlotMode()
	{
		if (currentArtifact == null)
		{
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Repair)
			{
				RepairModeOn();
			}
			else
			{
				RepairModeOff();
			}
		}
		else
		{
			RepairModeOff();
		}

		if (buttonName != null)
		{
			Artifact currentArt = currentArtifact ?? StandartItemSlot.draggedArtifact;
			float time = 0.01f;
			TweenPosition.Begin(buttonName.gameObject, time, new Vector2(0, 27)).from = new Vector2(0, -27);
			TweenPosition.Begin(buttonPrice.gameObject, time, new Vector2(0, -27)).from = new Vector2(0, 27);
			TweenAlpha.Begin(buttonPrice.gameObject, time, 1).from = 0;
			if (currentArt != null)
			{
				if (currentArt.CanRepair())
				{
					this.transform.SetEnabled(true);
					// For a repair price of 40 the label reads "40 [ruby]".
					buttonPrice.text = currentArt.GetRepairPrice() + " [ruby]";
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
				buttonPrice.text = string.Empty;
			}
		}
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

	void ShowPopup(Artifact item = null)
	{
		if (item == null)
		{
			// With no artifact given, the dragged one is used; the popup gets a null callback.
			item = StandartItemSlot.draggedArtifact;
		}
		GuiBase.OpenRepairPopup(parentPopup != null ? parentPopup.transform : transform, item, null);
	}
	
	void OnClick()
	{
		// A dragged artifact is acted on only outside Repair mode; in Repair mode the click falls
		// through and switches the mode back to Menu.
		if (currentArtifact != null || (StandartItemSlot.draggedArtifact != null && StandartItemSlot.SlotMode != StandartItemSlot.ItemSlotMode.Repair))
		{
			if (currentArtifact == null)
			{
				Debug.Log("Repair artifact: " + StandartItemSlot.draggedArtifact.ArtifactKind);
				ShowPopup();
			}
			else
			{
				Debug.Log("Repair artifact: " + currentArtifact.ArtifactKind);
				ShowPopup(currentArtifact);
			}
		}

		else
		{
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Repair)
			{
				StandartItemSlot.SlotMode = StandartItemSlot.ItemSlotMode.Menu;
				RepairModeOff();
			}
			else
			{
				StandartItemSlot.SlotMode = StandartItemSlot.ItemSlotMode.Repair;
				// Stores the popup opener as the shared mode action, replacing whatever another
				// button registered.
				StandartItemSlot.modeAction = () =>
				{

					ShowPopup();
				};
				RepairModeOn();
			}
		}
	}
	
	void RepairModeOff()
	{
		backgroundSprite.spriteName = "flat-button-passive";
		iconSprite.spriteName = "repair-blue";
		iconSprite.MakePixelPerfect ();
	}
	
	/// <summary>
	/// Active mode shows the hover background and the orange icon; the passive look uses the blue
	/// icon.
	/// </summary>
	void RepairModeOn()
	{
		
		backgroundSprite.spriteName = "flat-button-hover";
		iconSprite.spriteName = "repair-orange";
		iconSprite.MakePixelPerfect ();
	}
	
	
	void OnDrop(GameObject go)
	{
		if (StandartItemSlot.draggedArtifact != null) 
		{
			Debug.Log("ondrop" + StandartItemSlot.draggedArtifact.ArtifactKind);
			// Dropping an artifact opens the popup at once, whatever the mode.
			ShowPopup();
		}
	}
}
