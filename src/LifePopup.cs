/*
 * Builds the popup shown about lives. SetMissingLives reads the current lives from the integration
 * service and fills in the title, description and price texts. ManualStart wires three buttons:
 * inviting friends, converting rubies to lives, and buying the premium account. neededRuby, which
 * SetMissingLives computes, is the amount the convert button spends, so SetMissingLives must run
 * before that button is used.
 */
using System;
using UnityEngine;

public class LifePopup : IngamePopup
{
	public UISprite ArtifactIcon;

	public UILabel PopupName;

	public UILabel PopupDescr;

	public UIButton LiveButton;

	public UILabel liveButtonLabel;

	public UILabel livePanelLabel;

	public UIButton VipButton;

	public UIButton InviteFriendsButton;

	public UILabel vipButtonLabel;

	public ResourcesListenerSmall LivesListener;

	private int missingLives;

	private int neededRuby;

	internal void SetMissingLives()
	{
		// Missing lives are the maximum minus the lives held. For example, a maximum of 5 with 2
		// held gives 3.
		this.missingLives = RubySetup.MaxLives - Session.IntegrationService.Get(WealthType.LIVES);
		// Re-registers itself as the timer-end callback, so the texts are rebuilt whenever the
		// lives timer ends.
		this.LivesListener.onTimerEnd = new Action(this.SetMissingLives);
		this.neededRuby = (int)Mathf.Ceil((float)(this.missingLives * RubySetup.LifeToRubyRatio));
		if (Session.IntegrationService.Get(WealthType.LIVES) > 0)
		{
			// Both branches show the lives listener. Only the title and description differ between
			// having some lives left and having none.
			this.PopupName.text = string.Format(Localization.Localize("LivesLeft"), Session.IntegrationService.Get(WealthType.LIVES));
			this.PopupDescr.text = Localization.Localize("LivesLeftAddMore");
			NGUITools.SetActive(this.LivesListener.gameObject, true);
		}
		else
		{
			this.PopupName.text = Localization.Localize("NoLives");
			this.PopupDescr.text = Localization.Localize("NoLivesAddMore");
			NGUITools.SetActive(this.LivesListener.gameObject, true);
		}
		this.liveButtonLabel.text = string.Format(Localization.Localize("BuyLifeForRuby"), this.missingLives, this.neededRuby);
		// The panel label reads, for example, "+3 [life]" when 3 lives are missing.
		this.livePanelLabel.text = "+" + this.missingLives + " [life]";
		this.vipButtonLabel.text = string.Format(Localization.Localize("BuyVipForRuby"), Session.IntegrationService.GetItemPrice(ItemType.premium_account));
	}

	protected override void ManualStart()
	{
		UIEventListener.Get(this.InviteFriendsButton.gameObject).onClick = delegate(GameObject a)
		{
			Session.IntegrationService.InviteFriends();
			base.Close();
		};
		UIEventListener.Get(this.LiveButton.gameObject).onClick = delegate(GameObject a)
		{
			// If the service is missing or the conversion fails, the payment window opens instead
			// and the popup stays open.
			if (Session.IntegrationService != null && Session.IntegrationService.ConvertRubiesToLives(this.neededRuby))
			{
				base.Close();
			}
			else
			{
				GuiBase.OpenPaymentWindow(base.transform, null);
			}
		};
		UIEventListener.Get(this.VipButton.gameObject).onClick = delegate(GameObject a)
		{
			Session.IntegrationService.PaymentService.Purchase(ItemType.premium_account);
			base.Close();
		};
	}
}
