/*
 * Sharpen button built like the repair and sell buttons: a bound or dragged artifact opens the
 * sharpen popup, otherwise a click toggles the shared Sharpen slot mode. Its price label shows the
 * upgrade cost in gold, and the button is disabled for artifacts whose CanUpgrade returns false.
 */
using UnityEngine;

public class SharpenButton : MonoBehaviour {
	
	public UISprite backgroundSprite;
	public UISprite iconSprite;
	private Artifact currentArtifact;
	internal IngamePopup parentPopup;

	public UILabel buttonName;
	public UILabel buttonPrice;



	void Start()
	{	
		updateSlotMode();
	}

	internal void updateSlotMode()
	{
		if (currentArtifact == null)
		{
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Sharpen)
			{
				SharpenModeOn();
			}
			else
			{
				SharpenModeOff();
			}
		}
		else
		{
			SharpenModeOff();
		}
		
		if (buttonName != null)
		{
			// The bound artifact wins; otherwise the dragged artifact decides the enabled state
			// and the price.
			Artifact currentArt = currentArtifact ?? StandartItemSlot.draggedArtifact;
			float time = 0.01f;
			TweenPosition.Begin(buttonName.gameObject, time, new Vector2(0, 27)).from = new Vector2(0, -27);
			TweenPosition.Begin(buttonPrice.gameObject, time, new Vector2(0, -27)).from = new Vector2(0, 27);
			TweenAlpha.Begin(buttonPrice.gameObject, time, 1).from = 0;
			if (currentArt != null)
			{
				if (currentArt.CanUpgrade())
				{
					this.transform.SetEnabled(true);
					// For an upgrade cost of 250 the label reads "250 [gold]".
					buttonPrice.text = currentArt.GetUpgradeCost() + " [gold]";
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
		updateSlotMode();
	}
	
	void ShowPopup(Artifact item = null)
	{
		if (item == null)
		{
			item = StandartItemSlot.draggedArtifact;
		}
		if (item != null)
		{
			// The popup's callback logs a message and calls StandartItemSlot.UpdateCursor(false).
			GuiBase.ShowSharpenPopup(parentPopup != null ? parentPopup.transform : transform, item, () => 
				                         {Debug.Log("Enabling cursor");StandartItemSlot.UpdateCursor(false);});
		}
	}
	
	void OnClick()
	{
		// Outside Sharpen mode a dragged artifact opens the popup directly; in Sharpen mode the
		// same click leaves the mode.
		if (currentArtifact != null || (StandartItemSlot.draggedArtifact != null && StandartItemSlot.SlotMode != StandartItemSlot.ItemSlotMode.Sharpen))
		{
			if (currentArtifact == null)
			{
				Debug.Log("Sharpen artifact: " + StandartItemSlot.draggedArtifact.ArtifactKind);
				ShowPopup();
			}
			else
			{
				Debug.Log("Sharpen artifact: " + currentArtifact.ArtifactKind);
				ShowPopup(currentArtifact);
			}
		}
		
		else
		{
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Sharpen)
			{
				StandartItemSlot.SlotMode = StandartItemSlot.ItemSlotMode.Menu;
				SharpenModeOff();
			}
			else
			{
				Debug.Log("Sharpen mode ON");
				StandartItemSlot.SlotMode = StandartItemSlot.ItemSlotMode.Sharpen;
				// Stores ShowPopup on the dragged artifact as the shared mode action, replacing
				// any other button's action.
				StandartItemSlot.modeAction = () =>
				{

					ShowPopup();
				};
				SharpenModeOn();
			}
		}
	}
	
	void SharpenModeOff()
	{
		backgroundSprite.spriteName = "flat-button-passive";
		iconSprite.spriteName = "sharpen-blue";
		iconSprite.MakePixelPerfect ();
	}
	
	/// <summary>
	/// Active mode swaps in the hover background and the orange icon.
	/// </summary>
	void SharpenModeOn()
	{
		
		backgroundSprite.spriteName = "flat-button-hover";
		iconSprite.spriteName = "sharpen-orange";
		iconSprite.MakePixelPerfect ();
	}


	void OnDrop(GameObject go)
	{
		if (StandartItemSlot.draggedArtifact != null) 
		{
			Debug.Log("ondrop" + StandartItemSlot.draggedArtifact.ArtifactKind);
			// A drop opens the sharpen popup whatever the mode.
			ShowPopup();
		}
	}
}
