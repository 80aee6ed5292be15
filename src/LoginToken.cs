/*
 * Plain data holders for a login result: a token, a data string, a list of bonus entries and a
 * float, plus each bonus's type, reward, completion, amount, name and day.
 */
using System.Collections.Generic;

public class LoginToken 
{
	public string loginToken;
	
	public string data;
	
	public List<BonusResponse> bonuses;
	
	public float giftAfter;
	
	public LoginToken ()
	{
	}
	
	public override string ToString ()
	{
		// Bonuses and giftAfter are left out of this text.
		return string.Format("LoginToken: {0}, Data: {1}",
				loginToken, data);
	}
}
public class BonusResponse {
	public BonusType bonusType;
	public RewardType rewardType;
	public bool completed;
	public int amount;
	public string name;
	public int day;
	
	
	public BonusResponse ()
	{
	}
	
	public override string ToString ()
	{
		return string.Format("BonusType: {0}, RewardType: {1}, Completed: {2}, Amount: {3}, Name: {4}, Day: {5}",
				bonusType, rewardType, completed, amount, name, day);
	}
}
