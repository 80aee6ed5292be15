using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Campaign picker; the three scene slots are reused, so the third slot shows either the demo or
/// the aliens campaign depending on which is allowed.
/// </summary>
public class CampaignSelectionScreen : IngamePopup
{
    internal MainMenu mainMenu;
    public GameObject campaign1; //HumanCampaign
    public GameObject campaign2; //NatureCampaign
    public GameObject campaign3; //AliensCampaign
    private Dictionary<Campaign, GameObject> Campaigns;
    private Dictionary<Campaign, Rect> CampaignsRect;

    public CampaignSelectionScreen()
    {
        // UV rects into one shared texture split into three columns, upper half; the demo reuses
        // the aliens column, e.g. x = 2/3, width 1/3.
        CampaignsRect = new Dictionary<Campaign, Rect>
        {
            {Campaign.HumanCampaign, new Rect(0 / 3f, 0.5f, 1 / 3f, 0.5f)},
            {Campaign.NatureCampaign, new Rect(1 / 3f, 0.5f, 1 / 3f, 0.5f)},
            {Campaign.AliensCampaign, new Rect(2 / 3f, 0.5f, 1 / 3f, 0.5f)},
            {Campaign.DemoCampaign, new Rect(2 / 3f, 0.5f, 1 / 3f, 0.5f)}
        };
    }

    protected override void ManualAwake()
    {
        onClose = GoToMain;
        // Demo and aliens share campaign3, so only one of them can have a slot; the dictionary
        // decides which.
        if (GlobalSetup.AllowedCampaigns.Contains(Campaign.DemoCampaign))
        {
            Campaigns = new Dictionary<Campaign, GameObject>
            {
                {Campaign.HumanCampaign, campaign1},
                {Campaign.NatureCampaign, campaign2},
                {Campaign.DemoCampaign, campaign3}
            };
        }
        else
        {
            Campaigns = new Dictionary<Campaign, GameObject>
            {
                {Campaign.HumanCampaign, campaign1},
                {Campaign.NatureCampaign, campaign2},
                {Campaign.AliensCampaign, campaign3}
            };

        }

        foreach (var campaignObject in Campaigns)
        {
            // The campaign enum name doubles as the localization key for the slot label.
            campaignObject.Value.transform.FindChild("Label").GetComponent<UILocalize>().key = campaignObject.Key.ToString();
        }
    }

    private void GoToMain()
    {
        if (mainMenu != null)
        {
            mainMenu.SetState(MainMenu.MainMenuState.Main);
        }
    }
    private void CreateProfileWithCampaign(Campaign campaign)
    {
        // Runs before the new save is built so the fresh profile starts from a cleared state.
        JsonHelper.ClearHacking();
        Session.GameType = GameType.Campaign;

        SessionPlayer save = SessionPlayer.CreateDefaultSave(campaign);
        // Save and sessionPlayer must point to the same object before SetupForCampaign and
        // SoftSave run.
        Session.Save = Session.sessionPlayer = save;

        save.SetupForCampaign(campaign);
        save.DifficultyLevel = DifficultyLevel.Insane;
        save.ApplyGoldBonus();
        Session.SoftSave();
        save.LoadUpgradeScreenOrNextLevel();
    }

    private void SetCampaignButtonCallback(Campaign campaign, Action<Campaign> action)
    {
        if (Campaigns.ContainsKey(campaign))
        {
            // The campaign is captured per call, so each slot reports its own campaign;
            // reassigning onClick replaces any previous callback.
            UIEventListener.Get(Campaigns[campaign]).onClick = delegate { action(campaign); };
        }
    }

    private void SetCompletedCampaign(Campaign campaign)
    {
        if (Campaigns.ContainsKey(campaign))
        {
            NGUITools.SetActive(Campaigns[campaign].transform.FindChild("Completed").gameObject, true);
        }
    }

    private void SetComingSoon(Campaign campaign)
    {
        if (Campaigns.ContainsKey(campaign))
        {
            // Not every slot has a ComingSoon child, so a missing one is skipped rather than
            // dereferenced.
            var statusTransform = Campaigns[campaign].transform.FindChild("ComingSoon");
            if (statusTransform != null)
            {
                NGUITools.SetActive(statusTransform.gameObject, true);
            }
        }
    }

    public void CreateProfileAndSelectCampaign()
    {
        ShowCampaignsAndSetCallback(CreateProfileWithCampaign);
    }


    public void StartSingleplayer()
    {
        ShowCampaignsAndSetCallback(Session.StartSingleplayerWithCampaign);
    }

    private void EnableCampaign(Campaign c1)
    {
        if (Campaigns.ContainsKey(c1))
        {
            // Slots start disabled; enabling the collider is what makes the slot clickable.
            Campaigns[c1].collider.enabled = true;
            NGUITools.SetActive(Campaigns[c1].transform.FindChild("Button").gameObject, true);
            // Toggling the component off and on makes it refresh its sprite for the newly enabled
            // state.
            Campaigns[c1].transform.GetComponent<UIImageButton>().enabled = false;
            Campaigns[c1].transform.GetComponent<UIImageButton>().enabled = true;
            // Requires the campaign to exist in CampaignsRect, which covers all four campaigns.
            Campaigns[c1].transform.FindChild("Texture").GetComponent<UITexture>().uvRect = CampaignsRect[c1];
        }
    }

    public void ResetCampaign()
    {
        ShowCampaignsAndSetCallback(delegate(Campaign newCampaign)
        {
            SessionPlayer player = Session.LoadSave();
            if (player != null)
            {
                Session.GameType = GameType.Campaign;
                player.ResetCampaign(newCampaign);
                player.ChangeCampaign(newCampaign);
                Session.SoftSave();
                Session.sessionPlayer = player;
                Session.sessionPlayer.LoadUpgradeScreenOrNextLevel();
            }
        });
    }

    /// <summary>
    /// Shared by new profile, singleplayer and reset flows; only the click action differs.
    /// </summary>
    private void ShowCampaignsAndSetCallback(Action<Campaign> callback)
    {
        // With no save, no star labels are shown and only campaigns unlocked by default become
        // selectable.
        SessionPlayer sessionPlayer = Session.LoadSave();
        if (sessionPlayer != null)
        {
            foreach (var campaignObject in Campaigns)
            {
                if (sessionPlayer.IsCampaignCompleted(campaignObject.Key) || sessionPlayer.IsCampaignUnlocked(campaignObject.Key))
                {
                    // Stars are shown for completed or unlocked campaigns, e.g. "12 / 45 [star]",
                    // counting bought stars as earned.
                    var statusTransform = campaignObject.Value.transform.FindChild("Stars");
                    NGUITools.SetActive(statusTransform.gameObject, true);
                    statusTransform.GetComponent <UILabel>().text = sessionPlayer.GetTotalStarsEarnedAndBought(campaignObject.Key) + " / " +
                                                                    sessionPlayer.GetTotalStars(campaignObject.Key) + " [star]";
                }
            }
        }
    
        foreach (var item in CampaignSetup.Campaigns.Values)
        {
            var campaign = item.Campaign;
            if (Campaigns.ContainsKey(campaign))
            {
                NGUITools.SetActive(Campaigns[campaign], GlobalSetup.AllowedCampaigns.Contains(campaign));
                if (item.ComingSoon)
                    SetComingSoon(campaign);
            }
            // && binds tighter than ||, so a default-unlocked campaign is enabled even with no
            // save.
            if (sessionPlayer != null && sessionPlayer.IsCampaignUnlocked(item.Campaign) || item.IsUnlockedByDefault())
            {
                // EnableCampaign and the button callback ignore campaigns without a slot, so
                // unlisted campaigns are skipped silently.
                EnableCampaign(campaign);
                SetCampaignButtonCallback(campaign, callback);
            }
            if (sessionPlayer != null && sessionPlayer.IsCampaignCompleted(item.Campaign))
            {
                SetCompletedCampaign(campaign);
            }
        }
    }
}
