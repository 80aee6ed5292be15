/*
 * Keeps the gift delay and bonus list from a login response. It answers whether gifts can be sent,
 * using a timer started from that delay and the list of known friends.
 */
using System.Collections.Generic;

public class LoginData
{
	public float giftAfter;
	public List<BonusResponse> bonuses;
	internal Timer giftTimer;

	public LoginData(LoginToken loginToken)
	{
		// A null token leaves giftTimer null, which makes CanGiftsBeSentNow false; bonuses always
		// ends up non-null.
		if (loginToken != null)
		{
			giftAfter = loginToken.giftAfter;
			bonuses = loginToken.bonuses;
			giftTimer = new Timer(giftAfter);
		}
		if (bonuses == null)
		{
			bonuses = new List<BonusResponse>();
		}
	}

	public bool CanGiftsBeSentNow
	{
		get
		{
			if (giftTimer == null)
			{
				return false;
			}
			if (Session.IntegrationService.GetFriends().Count == 0)
			{
				return false;
			}
			if (!Session.IntegrationService.GotAtLeastOneFriendInfo)
			{
			}
			return giftTimer.IsEnded();
		}
	}

	public bool CanGiftsBeSentInGeneral
	{
		get
		{
			// True whenever at least one friend is known, whether or not the timer has ended.
			return CanGiftsBeSentNow || Session.IntegrationService.GetFriends().Count > 0; 
		}
	}
}
