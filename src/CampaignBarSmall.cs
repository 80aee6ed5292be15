using UnityEngine;

/// <summary>
/// One row of the profile panel: a campaign's name with its gold and stars, read from the profile
/// without switching its current campaign.
/// </summary>
public class CampaignBarSmall : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel goldLabel;
	public UILabel starsLabel;

	public void SetCampaign(Campaign campaign, SessionPlayer profile)
	{
		pint gold;
		nameLabel.text = Localization.Localize(campaign.ToString());
		goldLabel.text = "[gold] " + (profile.Gold.TryGetValue(campaign, out gold) ? (int)gold : 0);
		starsLabel.text = "[star] " + profile.GetTotalStarsEarnedAndBought(campaign);
	}

	public void SetPosition(int index)
	{
		transform.localPosition = new Vector3(0, -120 * index, 0);
	}
}
