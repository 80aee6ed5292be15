/*
 * Fills an in-game popup for one artifact: icon, level, durability bar and descriptions. It then
 * gives the artifact and this popup to the repair, sharpen, sell and equip buttons, and wires the
 * share button when the integration service allows sharing.
 */
using UnityEngine;

public class ArtifactMenuPopup : IngamePopup
{	
	public UILabel lvlLabel;
	public UILabel Header;
	public UILabel Descr;
	public UILabel FullDescr;
	public UISprite ArtifactIcon;
	
	public UISprite Durability;
	public RepairButton repairButton;
	public SharpenButton sharpenButton;
	public SellButton sellButton;
	public EquipButton equipButton;

	public GameObject shareButton;
	
	internal void SetText(string header, string descr)
	{
		Header.text = header;
		Descr.text = descr;
	}
	
	internal void SetArtifact(Artifact item)
	{
		// A null item leaves the popup's previous contents in place.
		if (item != null)
		{
			if (Session.IntegrationService != null && Session.IntegrationService.CanShare())
            {
                // Assigning onClick replaces any earlier handler, so reopening the popup does not
                // stack share calls. When sharing is unavailable, the old handler remains.
                UIEventListener.Get(shareButton.gameObject).onClick = delegate(GameObject a)
                {
                    Session.IntegrationService.ShareCollectArtifact(item);
                };
            }
			
			ArtifactIcon.spriteName = item.ArtifactKind.ToString();
			lvlLabel.text = item.Level.ToString();
			
			// The bar shows the complement of Durability, so a durability of 0.25 fills 0.75.
			Durability.fillAmount = (1 - item.Durability);
			
			FullDescr.text = Localization.Localize(item.ArtifactKind + "Descr");
			
			repairButton.SetArtifact(item);
			sharpenButton.SetArtifact(item);
			sellButton.SetArtifact(item);
			equipButton.SetArtifact(item);
			
			repairButton.parentPopup = this;
			sharpenButton.parentPopup = this;
			sellButton.parentPopup = this;
			equipButton.parentPopup = this;
			
			SetText(
            	Localization.Localize(item.ArtifactKind.ToString()), 
				item.Config.ArtifactDescription(item.ArtifactKind, (int)item.Level));
		}
	}
}
