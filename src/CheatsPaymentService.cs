/*
 * Standalone service variant that grants purchases locally and posts shares to the hosting page
 * through JavaScript. Init stores the purchase callback and authenticates with the device's unique
 * identifier. Purchase then reports the new ruby balance straight to that callback without
 * contacting a server. Each Share method leaves full screen, fills a placeholder dictionary and
 * builds a localized image path, and Session.IntegrationService.GetShareText produces the message
 * that CallStreamPublish hands to the page. SyncFriends parses a JSON friend array and pushes it
 * into Session.IntegrationService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

internal class CheatsPaymentService : StandalonePaymentService
{
	private IPurchaseCallback callback;
	/// <summary>
	/// Parameters of the last share; every CallStreamPublish call replaces them.
	/// </summary>
	private Dictionary<string, string> streamPublishParam;

	public CheatsPaymentService()
	{
	}

	/// <summary>
	/// Identifies the player by SystemInfo.deviceUniqueIdentifier with auth method dua, whereas
	/// GetClientId reports GlobalSetup.DeviceID.
	/// </summary>
	public override AuthRequest GetAuthRequest()
	{
		return new AuthRequest(SystemInfo.deviceUniqueIdentifier, "dua");
	}

	/// <summary>
	/// Ignores userID; the request comes only from GetAuthRequest.
	/// </summary>
	public override void Auth(string userID)
	{
		StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override bool IsFriendsSupported()
	{
		return false;
	}

	public override void ParseParams(string userid = "")
	{
	}

	public override void ShareLevelUp(int level)
	{
		// Leaves full screen before the page is asked to show its confirmation.
		Screen.fullScreen = false;
		// Passed to GetShareText along with the event name, kind and campaign; here it carries
		// only level.
		Dictionary<string, string> obj = new Dictionary<string, string>();
		obj.Add("level", level.ToString());

		// Example: language en with campaign 2 gives wallImages50x50/en/LevelUp/LevelUp2.png.
		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/LevelUp/LevelUp"
		+ Session.sessionPlayer.CurrentCampaign + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("levelUp", KindKind.None, Session.sessionPlayer.CurrentCampaign, obj),
			packageName, localizedImageName, "Play", packageName + "/?");
	}

	public override void ShareUnlock(MonsterKind kind)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// Sends the localized unit name and the text under the kind's Descr key; the image is
		// picked by kind name under Monster.
		dictionary.Add("unitName", Localization.Localize(kind.ToString()));
		dictionary.Add("unitDescr", Localization.Localize(kind + "Descr"));

		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/Monster/" + kind + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("unlock", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, dictionary),
			packageName, localizedImageName, "Play", packageName + "/?");
	}

	public override void ShareUpgrade(MonsterKind kind, int level)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("unitName", Localization.Localize(kind.ToString()));
		dictionary.Add("unitDescr", Localization.Localize(kind + "Descr"));
		// Same as ShareUnlock(MonsterKind) plus unitLevel, with text key upgrade instead of
		// unlock.
		dictionary.Add("unitLevel", level.ToString());

		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/Monster/" + kind + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("upgrade", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, dictionary),
			packageName, localizedImageName, "Play", packageName + "/?");
	}

	public override void ShareUnlock(SpellKind kind)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("spellName", Localization.Localize(kind.ToString()));
		// Spell descriptions use the _Desc suffix, unlike the Descr suffix used for monsters and
		// artifacts.
		dictionary.Add("spellDescr", Localization.Localize(kind + "_Desc"));

		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/Spell/" + kind + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("unlock", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, dictionary),
			packageName, localizedImageName, "Play", packageName + "/?");
	}

	public override void ShareUpgrade(SpellKind kind, int level)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("spellName", Localization.Localize(kind.ToString()));
		dictionary.Add("spellDescr", Localization.Localize(kind + "_Desc"));
		// Adds spellLevel to the unlock parameters.
		dictionary.Add("spellLevel", level.ToString());

		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/Spell/" + kind + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("upgrade", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, dictionary),
			packageName, localizedImageName, "Play", packageName + "/?");
	}

	public override void ShareUnlock(BuildingKind kind)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("buildingName", Localization.Localize(kind.ToString()));
		// Buildings use the DescriptionSmall suffix for their description key.
		dictionary.Add("buildingDescr", Localization.Localize(kind.ToString() + "DescriptionSmall"));

		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/Building/" + kind + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("unlock", KindKind.Building, Session.sessionPlayer.CurrentCampaign, dictionary),
			packageName, localizedImageName, "Play", packageName + "/?");
	}

	public override void ShareUpgrade(BuildingKind kind, int level)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("buildingName", Localization.Localize(kind.ToString()));
		dictionary.Add("buildingDescr", Localization.Localize(kind.ToString() + "DescriptionSmall"));
		dictionary.Add("buildingLevel", level.ToString());

		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/Building/" + kind + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("upgrade", KindKind.Building, Session.sessionPlayer.CurrentCampaign, dictionary),
			packageName, localizedImageName, "Play", packageName + "/?");
	}

	public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		
		// The next level's name and description come from whichever level
		// DetectNextUnlockedOrEndlessLevel returns, while levelNumber is the index of
		// Session.CurrentLevel.
		LevelConfig levelConfig = Session.DetectNextUnlockedOrEndlessLevel();
		
		string source = levelConfig.Name;
		dictionary.Add("nextLevelName", Localization.Localize(source + "Name"));
		dictionary.Add("nextLevelDescr", Localization.Localize(source + "Descr"));
		dictionary.Add("levelNumber", Session.CurrentLevel.Index.ToString());
		dictionary.Add("difficultyLevel", Localization.Localize(difficultyLevel.ToString()));
		dictionary.Add("starCount", Utils.Multiply("*", starsCount));

		// The image also depends on the star count: campaign 1 with 3 stars gives Win/1_3.png.
		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/Win/"
			+ Session.sessionPlayer.CurrentCampaign + "_" + starsCount + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("win", KindKind.None, 
			Session.sessionPlayer.CurrentCampaign, dictionary), packageName, localizedImageName, 
			"Play", packageName + "/?");
	}

	public override void ShareCollectArtifact(Artifact artifact)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// Artifacts are keyed by ArtifactKind and also pass their Level.
		dictionary.Add("artifactName", Localization.Localize(artifact.ArtifactKind.ToString()));
		dictionary.Add("artifactDescr", Localization.Localize(artifact.ArtifactKind + "Descr"));
		dictionary.Add("artifactLevel", artifact.Level.ToString());

		string localizedImageName = "wallImages50x50/" + Localization.instance.currentLanguage + "/Artifact/"
			+ artifact.ArtifactKind + ".png";

		string packageName = "http://www.odnoklassniki.ru/game/steam_defense";
		CallStreamPublish(Session.IntegrationService.GetShareText("collect", KindKind.Artifact, 
			Session.sessionPlayer.CurrentCampaign, dictionary), packageName, localizedImageName,
			"Play", packageName + "/?");
	}

	/// <summary>
	/// Keeps method and message in streamPublishParam and logs each pair. It then evaluates a
	/// JavaScript call on the page with the message as a single-quoted string argument.
	/// </summary>
	private void CallStreamPublish(string text, string link, string image, string actionText, string actionHref)
	{
		CheatsPaymentService paymentService = this;
		Dictionary<string, string> obj = new Dictionary<string, string>();
		obj.Add("method", "stream.publish");
		obj.Add("message", text);
		paymentService.streamPublishParam = obj;

		foreach (KeyValuePair<string, string> keyValuePair in streamPublishParam)
		{
			Debug.Log(keyValuePair.Key + ") " + keyValuePair.Value);
		}
		// A null message becomes empty. Backslashes are doubled before quotes are escaped;
		// otherwise the backslash added for a quote would itself be doubled. So a'b\c becomes
		// a\'b\\c.
		string message = (streamPublishParam["message"] ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
		Application.ExternalEval("FAPI.UI.showConfirmation('stream.publish','" + message + "');");
	}

	public override bool CanShare()
	{
		return true;
	}

	public override string GetPartnerCurrencyIcon()
	{
		return "unity";
	}

	public override string GetPartnerName()
	{
		return "UNITY_EDITOR";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	/// <summary>
	/// base.Init also stores purchaseCallback; this copy is the one Purchase uses. Auth runs last
	/// so the callbacks are in place when the coroutine reports.
	/// </summary>
	public override void Init(IPurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
	{
		base.Init(anPurchaseCallback, aCallback, userid);
		callback = anPurchaseCallback;
		Auth(userid);
	}

	/// <summary>
	/// Adds the pack size to the current rubies and reports both: with 40 rubies,
	/// purchase_100_rubies calls PurchaseMade(type, 140, 100). premium_account reports 1 and 1; any
	/// other item throws ArgumentOutOfRangeException.
	/// </summary>
	public override void Purchase(ItemType type)
	{
		switch (type)
		{
			case ItemType.premium_account:
				callback.PurchaseMade(type, 1, 1);
				break;
			case ItemType.purchase_100_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 100, 100);
				break;
			case ItemType.purchase_250_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 250, 250);
				break;
			case ItemType.purchase_750_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 750, 750);
				break;
			case ItemType.purchase_2000_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 2000, 2000);
				break;
			case ItemType.purchase_30_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 30, 30);
				break;
			case ItemType.purchase_55_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 55, 55);
				break;
			case ItemType.purchase_120_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 120, 120);
				break;
			case ItemType.purchase_260_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 260, 260);
				break;
			case ItemType.purchase_700_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 700, 700);
				break;
			case ItemType.purchase_1500_rubies:
				callback.PurchaseMade(type, Session.IntegrationService.Get(WealthType.RUBIES) + 1500, 1500);
				break;
			default:
				throw new ArgumentOutOfRangeException("type:" + type);
		}
	}

	public override void OnFirstRun()
	{
	}

	public override void SyncFriends(string data)
	{
		// Reads JSON with unquoted keys allowed and with _t as the type-hint field, so the data
		// decides which object types are built.
		JsonReaderSettings settings = new JsonReaderSettings();
		settings.AllowUnquotedObjectKeys = true;
		settings.TypeHintName = "_t";
		var reader = new JsonReader(data, settings);
		var o = reader.Deserialize();
		// A deserialized Error is rethrown to the caller.
		if (o is Error)
		{
			throw (o as Error);
		}
		// Non-arrays and empty arrays are ignored. A non-empty array must be SyncFriend[], or the
		// cast throws. Friends are updated before OnFriendsReceived runs.
		if (o != null && o.GetType().IsArray)
		{
			SyncFriend[] cos = (SyncFriend[]) o;
			if (cos.Length > 0)
			{
				List<SyncFriend> list = (o as SyncFriend[]).ToList();
				Session.IntegrationService.UpdateFriends(list);
				Session.IntegrationService.OnFriendsReceived();
			}
		}
	}

	public override string GetClientId()
	{
		return GlobalSetup.DeviceID;
	}

	public override void OnAuthorized()
	{
	}

	/// <summary>
	/// Prices are localization entries: purchase_100_rubies looks up vka_purchase_100_rubies.
	/// </summary>
	public override string GetItemPrice(ItemType type)
	{
		string algo = "vka_";
        algo += type +"";
		return Localization.Localize(algo);
	}
}
