/*
 * Sell button built like the repair and sharpen buttons: a bound or dragged artifact opens the
 * sell popup, otherwise a click toggles the shared Sell slot mode. The price label shows the sell
 * price in gold, and the sell popup is given a callback that calls
 * StandartItemSlot.UpdateCursor(false).
 */
using UnityEngine;

public class SellButton : MonoBehaviour {
	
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
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Sell)
			{
				SellModeOn();
			}
			else
			{
				SellModeOff();
			}
		}
		else
		{
			SellModeOff();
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
				if (currentArt.CanSell())
				{
					this.transform.SetEnabled(true);
					// For a sell price of 120 the label reads "120 [gold]".
					buttonPrice.text = currentArt.GetSellPrice() + " [gold]";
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
		// Nothing opens when neither a bound nor a dragged artifact exists.
		if (item != null)
		{
			GuiBase.OpenSellPopup (parentPopup != null ? parentPopup.transform : transform, item, () => 
				                       {StandartItemSlot.UpdateCursor(false);});
		}
	}
	
	void OnClick()
	{
		// Outside Sell mode a dragged artifact is offered for sale directly; in Sell mode the same
		// click instead leaves the mode.
		if (currentArtifact != null || (StandartItemSlot.draggedArtifact != null && StandartItemSlot.SlotMode != StandartItemSlot.ItemSlotMode.Sell))
		{
			if (currentArtifact == null)
			{
				ShowPopup();
			}
			else
			{
				ShowPopup(currentArtifact);
				// The bound-artifact path closes parentPopup, so parentPopup must be set whenever
				// an artifact is bound.
				parentPopup.Close();
			}
		}
		
		else
		{
			if (StandartItemSlot.SlotMode == StandartItemSlot.ItemSlotMode.Sell)
			{
				StandartItemSlot.SlotMode = StandartItemSlot.ItemSlotMode.Menu;
				SellModeOff();
			}
			else
			{
				StandartItemSlot.SlotMode = StandartItemSlot.ItemSlotMode.Sell;
				StandartItemSlot.modeAction = () =>
				{

					ShowPopup();
				};
				SellModeOn();
			}
		}
	}
	
	void SellModeOff()
	{
		backgroundSprite.spriteName = "flat-button-passive";
		iconSprite.spriteName = "gold-icon";
		iconSprite.MakePixelPerfect ();
	}
	
	/// <summary>
	/// Both looks use the gold icon; only the background marks the active mode.
	/// </summary>
	void SellModeOn()
	{
		
		backgroundSprite.spriteName = "flat-button-hover";
		iconSprite.spriteName = "gold-icon";
		iconSprite.MakePixelPerfect ();
	}
	
	
	void OnDrop(GameObject go)
	{
		if (StandartItemSlot.draggedArtifact != null) 
		{
			Debug.Log("ondrop" + StandartItemSlot.draggedArtifact.ArtifactKind);
			// A drop opens the sell popup regardless of mode.
			ShowPopup();
		}
	}
}
