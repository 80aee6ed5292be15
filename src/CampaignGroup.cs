/// <summary>
/// Two campaign groups: the first member is zero and Demo is one.
/// </summary>
public enum CampaignGroup
{
    SteamDefense = 0, Demo
}
