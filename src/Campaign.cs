/// <summary>
/// Campaigns, None being zero; CampaignBarSmall localises these names as keys.
/// </summary>
public enum Campaign
{
    None = 0, HumanCampaign, NatureCampaign, AliensCampaign, DemoCampaign, DEFAULT
}
