/*
 * Facebook platform service. It authenticates by sending the uid and data read by ParseParams as
 * an FbAuthRequest with method fba, and it opens purchases through a page JavaScript function.
 * Wealth sync, Init and URL parsing come from AbstractWebPlatform; sharing is off, and every Share
 * method throws.
 */
using System;
using UnityEngine;

internal class Facebook : AbstractWebPlatform
{
	public Facebook()
	{
	}

	/// <summary>
	/// Ignores userid; uid and data must already be set by ParseParams or OverwriteUserId.
	/// </summary>
	public override void Auth(string userid)
	{
		AuthRequest request = GetAuthRequest();
		StartCoroutine(RequestAuthCoroutine(request));
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override bool IsFriendsSupported()
	{
		return true;
	}

	public override void ShareCollectArtifact(Artifact artifact)
	{
		throw new NotImplementedException();
	}

	public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel)
	{
		throw new NotImplementedException();
	}

	public override void ShareUpgrade(BuildingKind kind, int level)
	{
		throw new NotImplementedException();
	}

	public override void ShareUnlock(BuildingKind kind)
	{
		throw new NotImplementedException();
	}

	public override void ShareUpgrade(MonsterKind kind, int level)
	{
		throw new NotImplementedException();
	}

	public override void ShareUnlock(MonsterKind kind)
	{
		throw new NotImplementedException();
	}

	public override void ShareUpgrade(SpellKind kind, int level)
	{
		throw new NotImplementedException();
	}

	public override void ShareUnlock(SpellKind kind)
	{
		throw new NotImplementedException();
	}

	public override void ShareLevelUp(int level)
	{
		throw new NotImplementedException();
	}

	public override string GetPartnerCurrencyIcon()
	{
		return "facebook";
	}

	public override bool CanShare()
	{
		return false;
	}
	
	public override string GetPartnerName()
	{
		return "FACEBOOK";
	}

	public override AuthRequest GetAuthRequest()
	{
		AuthRequest rqst = new FbAuthRequest(uid, "fba", data);
		return rqst;
	}

	public override void Purchase(ItemType type)
	{
		// The item's enum name is inserted unescaped as the single-quoted argument to
		// OpenPaymentFb.
		Application.ExternalEval("OpenPaymentFb('" + type + "')");
	}

	public override void SyncFriends(string data)
	{
	}
}
