/*
 * Connects the game to a web host that authorizes players by device id under the notd tag and
 * takes payments through a page overlay. Auth sends the request straight away, and Purchase builds
 * a payment request only after auth, then hands the payment result string to the page's
 * OpenLightboxOverlay function. Sharing, invites and friend sync do nothing.
 */
using UnityEngine;
using System;

class NotDoppler : AbstractWebPlatform
{
	public override AuthRequest GetAuthRequest() 
	{
		return new AuthRequest(GlobalSetup.DeviceID, "notd");
	}

	public override void Auth(string userID)
	{
		AuthRequest authrequest = GetAuthRequest();

		StartCoroutine(RequestAuthCoroutine(authrequest));
	}
	
	public override string GetPartnerCurrencyIcon ()
	{
		return string.Empty;
	}
	
	public override bool CanShare ()
	{
		return false;
	}
	
	public override string GetPartnerName ()
	{
		return "NOT_DOPPLER";
	}

	public override void InviteFriends ()
	{
		//Not support
		return;
	}

	public InitPayment InitPaymentRequest()
	{
		// No payment is attempted before authorization has produced currentAuth.
		if(Session.IntegrationService.currentAuth == null)
		{
			return null;
		};

		// The partner string here differs from this platform's NOT_DOPPLER name.
		InitPayment request = new InitPayment("XSOLLA");
		
		try
		{
			Session.IntegrationService.WrapRequest(request);
			return request;
		}
		catch(Exception exp)
		{
			Debug.LogError("Error:" + exp);
		}
		return null;
	}

	public override void Purchase (ItemType type)
	{
		InitPayment request = InitPaymentRequest();
		if(request == null)
		{
			return;
		}

		request.type = type.ToString();
		// Leaves full screen before payment starts so the page overlay can be seen.
		Screen.fullScreen = false;

		ProcessPayment(
			request,
			(string x) =>{
				// The result string is placed in a single-quoted JavaScript literal, so it must
				// not contain a single quote.
				Application.ExternalEval("OpenLightboxOverlay('" + x + "')");
			}
		);
	}

	public override void SyncFriends (string data)
	{

	}

	public override void ShareCollectArtifact (Artifact artifact)
	{
	}

	public override void ShareWin (int starsCount, DifficultyLevel difficultyLevel)
	{
	}

	public override void ShareUpgrade (BuildingKind kind, int level)
	{
	}

	public override void ShareUnlock (BuildingKind kind)
	{
	}

	public override void ShareUpgrade (MonsterKind kind, int level)
	{
	}
	
	public override void ShareUnlock (MonsterKind kind)
	{
	}

	public override void ShareUpgrade (SpellKind kind, int level)
	{
	}
	
	public override void ShareUnlock (SpellKind kind)
	{
	}

	public override void ShareLevelUp (int level)
	{
	}
}
