using System;
using UnityEngine;

/// <summary>
/// Samsung store platform: device-ID sign-in and a local life timer. Its billing is not part of
/// this build, so a purchase answers unpaid and nothing is ever credited.
/// </summary>
internal class SamsungPaymentService : StandalonePaymentService
{
	public override AuthRequest GetAuthRequest()
	{
		return new AuthRequest(GlobalSetup.DeviceID, "dua");
	}

	public override void Auth(string userID)
	{
		StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
	}

	public override void Init(IPurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
	{
		base.Init(anPurchaseCallback, aCallback, userid);
		Auth(userid);
	}

	public override void ParseParams(string userid = "")
	{
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override string GetPartnerCurrencyIcon()
	{
		return String.Empty;
	}

	public override bool CanShare()
	{
		return false;
	}

	public override string GetPartnerName()
	{
		return "SAMSUNG";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	public override void Purchase(ItemType type)
	{
		Debug.Log("Samsung billing unavailable, not purchased: " + type);
	}

	public override void OnFirstRun()
	{
	}

	public override void SyncFriends(string data)
	{
	}

	public override string GetClientId()
	{
		return GlobalSetup.DeviceID;
	}

	public override void OnAuthorized()
	{
	}
}
