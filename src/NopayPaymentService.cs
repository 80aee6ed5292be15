/*
 * Stands in for a payment platform inside the game itself, so rubies are bought with in-game gold
 * at fixed prices. Init stores the purchase callback and starts an authorization that always
 * succeeds after a short delay and grants a premium enchant. Sharing and invites do nothing, and
 * friends are read from a JSON string passed to SyncFriends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

class NopayPaymentService : StandalonePaymentService
{
	private IPurchaseCallback callback;
	Dictionary<ItemType, int> prices;

	public NopayPaymentService() : base()
	{
		// Gold cost per ruby pack; for example 30 rubies cost 60000 gold and 1500 rubies cost
		// 2000000.
		Dictionary<ItemType, int> d = new Dictionary<ItemType, int>();

		d.Add(ItemType.purchase_30_rubies, 60000);
		d.Add(ItemType.purchase_55_rubies, 100000);
		d.Add(ItemType.purchase_120_rubies, 200000);
		d.Add(ItemType.purchase_260_rubies, 400000);
		d.Add(ItemType.purchase_700_rubies, 1000000);
		d.Add(ItemType.purchase_1500_rubies, 2000000);

		prices = d;
	}

	public override AuthRequest GetAuthRequest ()
	{
		return null;
	}

	public override void Auth(string userID) 
	{
		StartCoroutine(FakeAuth());
	}

	/// <summary>
	/// Waits 0.1 seconds, then reports success, runs OnAuthorized and marks the service ready last,
	/// so Ready is only true after the premium enchant is given.
	/// </summary>
	private IEnumerator FakeAuth()
	{
		yield return new WaitForSeconds(0.1f);
		integrationCallback.OnAuthorizationSuccessSaveReady();
		this.OnAuthorized();
		Session.IntegrationService.Ready = true;
	}

	public override void InviteFriends ()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override bool IsFriendsSupported ()
	{
		return false;
	}

	public override void ParseParams (string userid = "")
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
		return "NOPAY";
	}

	public override void OverwriteUserId (string userid)
	{
	}

	public override void Init (IPurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
	{
		base.Init (anPurchaseCallback, aCallback, userid);
		
		// Kept separately so Purchase can report results directly.
		callback = anPurchaseCallback;
		
		this.Auth(userid);
	}

	public override void Purchase (ItemType type)
	{
		// Gold is taken first; the purchase is reported only if ConsumeGold succeeds, otherwise
		// the not-enough-gold popup is shown.
		if(Session.sessionPlayer.ConsumeGold(prices[type]))
		{
			switch(type)
			{
			case ItemType.premium_account:
				callback.PurchaseMade(type, 1, 1);
				break;
				
			default:
				// Reports the new ruby total as the current count plus the pack size, and the pack
				// size itself.
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + GetRubyCountFromType(type), GetRubyCountFromType(type));
				GuiBase.ShowSmallItemPopup(null, "ruby-icon", string.Format(Localization.Localize("GotRubies"), GetRubyCountFromType(type)));
				break;
			}
		}
		else
		{
			GuiBase.ShowDefaultIngamePopup(null, null, typeof(NotEnoughGoldPopup));
		}
	}

	public override void OnFirstRun ()
	{
		// Starting balance for a new player: 5 lives and 20 rubies.
		Session.IntegrationService.Set(WealthType.LIVES, 5);
		Session.IntegrationService.Set(WealthType.RUBIES, 20);
	}

	public override void SyncFriends (string data)
	{
		// Accepts unquoted keys and reads the _t field as a type hint, which lets the array
		// deserialize as SyncFriend objects.
		JsonFx.Json.JsonReaderSettings settings = new JsonFx.Json.JsonReaderSettings();
		settings.AllowUnquotedObjectKeys = true;
		settings.TypeHintName = "_t";

		JsonFx.Json.JsonReader reader = new JsonFx.Json.JsonReader(data, settings);
		var result = reader.Deserialize();
		
		if (result is Error)
		{
			// A deserialized Error object is thrown rather than treated as data.
			throw result as Error;
		}

		if (result != null && result.GetType().IsArray)
		{
			SyncFriend[] friends = (SyncFriend[])result;
			
			// An empty array leaves the friend list untouched and fires no received event.
			if (friends.Length > 0)
			{
				List<SyncFriend> listOfFriends = (result as SyncFriend[]).ToList ();
				Session.IntegrationService.UpdateFriends(listOfFriends);
				Session.IntegrationService.OnFriendsReceived();
			}
		}
	}

	public override string GetClientId ()
	{
		return GlobalSetup.DeviceID;
	}

	public override void OnAuthorized ()
	{
		Session.IntegrationService.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
	}

	public override string GetItemPrice (ItemType type)
	{
		// For purchase_30_rubies this returns 60000 [gold].
		return prices[type] + " [gold]";
	}
}
