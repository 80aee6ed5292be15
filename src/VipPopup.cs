/*
 * Popup offering a premium account or a friends invite; each button calls the session's
 * integration service and then closes the popup.
 */
using UnityEngine;

public class VipPopup : IngamePopup
{
	public UIButton VipButton;
	public UIButton InviteFriendsButton;
	
	public UILabel vipButtonLabel;
	
	
	internal void SetText()
	{
		// The localized text receives the premium account price as its argument.
		this.vipButtonLabel.text = string.Format(Localization.Localize("BuyVipForRuby"), 
		                                         Session.IntegrationService.GetItemPrice(ItemType.premium_account));
	}
	
	protected override void ManualStart()
	{
		UIEventListener.Get(InviteFriendsButton.gameObject).onClick = (GameObject go) =>
		{
			Session.IntegrationService.InviteFriends();
			Close();
		};
		
		UIEventListener.Get(VipButton.gameObject).onClick = (GameObject go) =>
		{
			Session.IntegrationService.PaymentService.Purchase(ItemType.premium_account);
			Close();
		};
	}
}
