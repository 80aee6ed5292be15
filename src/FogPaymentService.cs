/*
 * Web platform service that gets its uid from the page. Auth asks the page to run fetchUserToken.
 * When TokenFeched is called with the token, it stores it as uid and starts the shared auth
 * coroutine with method fog. Purchase builds an InitPayment wrapped with the current session auth,
 * posts it through ProcessPayment and opens the returned link in a page overlay.
 */
using System;
using UnityEngine;

internal class FogPaymentService : AbstractWebPlatform
{
	public FogPaymentService()
	{
	}

	public override void Auth(string userid)
	{
		Application.ExternalEval("fetchUserToken()");
	}

	/// <summary>
	/// Must come after Init so that the coroutine finds the callbacks set; it replaces any uid set
	/// earlier by ParseParams.
	/// </summary>
	public void TokenFeched(string token)
	{
		uid = token;
		AuthRequest request = GetAuthRequest();
		StartCoroutine(RequestAuthCoroutine(request));
	}

	public override string GetItemPrice(ItemType type)
	{
		string algo = "fog_";
        algo += type + "";
		return Localization.Localize(algo);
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

	public override AuthRequest GetAuthRequest()
	{
		return new AuthRequest(uid, "fog");
	}

	/// <summary>
	/// Returns null when wrapping with the session's auth throws, and Purchase then stops.
	/// </summary>
	public InitPayment InitPaymentRequest()
	{
		var request = new InitPayment("XSOLLA");

		try
		{
			Session.IntegrationService.WrapRequest(request);
			return request;
		} catch (Exception ex)
		{
			Debug.LogError("Error:" + ex);
		}
		return null;
	}

	public override void Purchase(ItemType type)
	{
		InitPayment request = InitPaymentRequest();
		
		if (request == null)
		{
			return;
		}

		// The server receives the item as its enum name.
		request.type = type + "";

		Screen.fullScreen = false;
		ProcessPayment(request, x =>
		{
			// A null link becomes empty, and the link is escaped like the share text so that it
			// stays inside the single-quoted argument.
			string url = (x ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
			Application.ExternalEval("OpenLightboxOverlay('" + url + "')");
		});
	}

	public override void SyncFriends(string data)
	{
	}

	public override string GetClientId()
	{
		return GlobalSetup.DeviceID;
	}

	public override string GetPartnerCurrencyIcon()
	{
		return "fog";
	}

	public override bool CanShare()
	{
		return false;
	}

	public override string GetPartnerName()
	{
		return "FOG";
	}

	public override void InviteFriends()
	{
	}
}
