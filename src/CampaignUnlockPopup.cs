using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers three ways to unlock a locked campaign: rubies, invited friends, or a premium account.
/// </summary>
public class CampaignUnlockPopup : IngamePopup
{
    public UILabel PopupName;
    public UILabel PopupDescr;

    public UIButton RubyButton;
    public UIButton VipButton;
    public UIButton InviteFriendsButton;

    public UILabel vipButtonLabel;

    public Texture2D natureIcon;
    public Texture2D humanIcon;
    public Texture2D invadersIcon;

    public UITexture campaignIcon;
    public UITexture campaignPanel;

    public UILabel rubyPanelName;
    public UILabel rubyPanelDescr;
    public UILabel friendsPanelName;
    public UILabel friendsPanelDescr;

    public Texture2D naturePanel;
    public Texture2D humanPanel;
    public Texture2D invadersPanel;

    private Campaign currentCampaign;

    internal Dictionary<Campaign, Texture2D> campaignIcons = new Dictionary<Campaign, Texture2D>();
    internal Dictionary<Campaign, Texture2D> campaignPanels = new Dictionary<Campaign, Texture2D>();

    /// <summary>
    /// Payment-window callback: once the campaign becomes available the popup closes, otherwise the
    /// counts are refreshed.
    /// </summary>
    private void UpdateRubiesAndFriends()
    {
        if (!Session.sessionPlayer.IsCampaignAvailable(currentCampaign))
        {
            rubyPanelName.text = string.Format(Localization.Localize("rubyPanelName"), Session.IntegrationService.Get(WealthType.RUBIES), CampaignSetup.Campaigns[currentCampaign].NeededRuby);
            rubyPanelDescr.text = string.Format(Localization.Localize("rubyPanelDescr"), CampaignSetup.Campaigns[currentCampaign].NeededRuby);
            friendsPanelName.text = string.Format(Localization.Localize("friendsPanelName"), Session.IntegrationService.GetFriends().Count, CampaignSetup.Campaigns[currentCampaign].NeededFriends);
            friendsPanelDescr.text = string.Format(Localization.Localize("friendsPanelDescr"), CampaignSetup.Campaigns[currentCampaign].NeededFriends);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Uses Add, so calling this twice on one instance throws on the duplicate keys.
    /// </summary>
    internal void SetCampaign(Campaign campaign)
    {
        currentCampaign = campaign;
        campaignIcons.Add(Campaign.HumanCampaign,humanIcon);
        campaignIcons.Add(Campaign.NatureCampaign,natureIcon);
        campaignIcons.Add(Campaign.AliensCampaign, invadersIcon);

        campaignPanels.Add(Campaign.HumanCampaign, humanPanel);
        campaignPanels.Add(Campaign.NatureCampaign, naturePanel);
        campaignPanels.Add(Campaign.AliensCampaign, invadersPanel);

        // Only the human, nature and aliens campaigns have textures; any other campaign throws
        // KeyNotFoundException here.
        campaignIcon.mainTexture = campaignIcons[campaign];
        campaignPanel.mainTexture = campaignPanels[campaign];

        rubyPanelName.text = string.Format(Localization.Localize("rubyPanelName"), Session.IntegrationService.Get(WealthType.RUBIES), CampaignSetup.Campaigns[currentCampaign].NeededRuby);
        rubyPanelDescr.text = string.Format(Localization.Localize("rubyPanelDescr"), CampaignSetup.Campaigns[currentCampaign].NeededRuby);
        friendsPanelName.text = string.Format(Localization.Localize("friendsPanelName"), Session.IntegrationService.GetFriends().Count, CampaignSetup.Campaigns[currentCampaign].NeededFriends);
        friendsPanelDescr.text = string.Format(Localization.Localize("friendsPanelDescr"), CampaignSetup.Campaigns[currentCampaign].NeededFriends);
       
        vipButtonLabel.text = string.Format(Localization.Localize("BuyVipForRuby"), Session.IntegrationService.GetItemPrice(ItemType.premium_account));
     
        // Only one of the friends and ruby buttons is shown: friends where the platform supports
        // them, rubies otherwise.
        if (Session.IntegrationService.IsFriendsSupported())
        {
            NGUITools.SetActive(InviteFriendsButton.gameObject, true);
            NGUITools.SetActive(RubyButton.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(InviteFriendsButton.gameObject, false);
            NGUITools.SetActive(RubyButton.gameObject, true);
        }
    }

    protected override void ManualStart()
    {
        UIEventListener.Get(InviteFriendsButton.gameObject).onClick = delegate
        {
            Session.IntegrationService.InviteFriends(); 
            Close();
        };
        // UpdateRubiesAndFriends runs as the payment window's callback so the labels reflect
        // rubies bought there.
        UIEventListener.Get(RubyButton.gameObject).onClick = delegate { GuiBase.OpenPaymentWindow(transform, UpdateRubiesAndFriends); Close(); };
        UIEventListener.Get(VipButton.gameObject).onClick = delegate { Session.IntegrationService.PaymentService.Purchase(ItemType.premium_account); Close(); };

    }
}
