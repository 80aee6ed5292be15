/*
 * Inert service with no platform behind it. Auth, Purchase, SyncFriends and the other callbacks do
 * nothing, every Share method throws NotImplementedException, and CanShare reports false. Init is
 * inherited unchanged and Auth is empty, so no login request is sent and nothing here sets
 * CurrentAuth or Ready.
 */
using System;
using UnityEngine;

internal class EmptyPaymentService : AbstractPaymentService
{
	private IPurchaseCallback callback;

	public EmptyPaymentService()
	{
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override bool CanShare()
	{
		return false;
	}
	
	public override string GetPartnerName()
	{
		return "EMPTY";
	}

	public override bool IsFriendsSupported()
	{
		return true;
	}

	public override void ParseParams(string userid = "")
	{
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
		return string.Empty;
	}

	public override void OverwriteUserId(string userid)
	{
	}

	/// <summary>
	/// Pairs GlobalSetup.DeviceID with method EMPTY; it is only used if something else asks for it,
	/// since Auth here never does.
	/// </summary>
	public override AuthRequest GetAuthRequest()
	{
		return new AuthRequest(GlobalSetup.DeviceID, "EMPTY");
	}

	public override void OnAuthorized()
	{
	}

	public override void Auth(string userID)
	{
	}

	public override void Purchase(ItemType type)
	{
	}

	public override void OnFirstRun()
	{
	}

	public override void SyncFriends(string data)
	{
	}

	/// <summary>
	/// Returns an empty client id, unlike the device id that the other standalone services return.
	/// </summary>
	public override string GetClientId()
	{
		return string.Empty;
	}

	public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType)
	{
	}
}
