/*
 * Connects the game to the Moi Mir web page through JavaScript run with Application.ExternalEval,
 * and takes the page's answers back as public methods that receive JSON or base64 strings. Login
 * goes from Auth to LoadLoginData, which stores the page's parameters in currentParams and starts
 * the server auth request. After auth succeeds, OnAuthorized pulls the player's profile and app
 * friends from the page and forwards them to the game server. Share methods fill localized
 * template values and an image path, then post a stream entry through CallStreamPublish, and
 * Purchase opens the page's payment dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;

class MoimirRu: AbstractWebPlatform
{
	/// <summary>
	/// Keys uid, session_key, app_id, window_id and an optional referer; filled by LoadLoginData
	/// and read later by ReportReferer.
	/// </summary>
	Dictionary<string, string> currentParams;

	public static string staticData;

	public override void Auth (string userid)
	{
		// Ignores userid. Calls the page's passLoginData, then listens for the invite dialog
		// closing with a non-empty data list and forwards that list as JSON to
		// InviteFriendsCallback.
		Application.ExternalEval(
			"passLoginData();" +
			"mailru.events.listen(mailru.app.events.friendsInvitation, function(event) {" + 
			"if(event.status == 'closed' && event.hasOwnProperty('data') && event.data.length > 0){" +
			"SendMessageToUnity('IntegrationService', 'InviteFriendsCallback', JSON.stringify(event.data));" +
			"}" +	
			"});");
	}

	/// <summary>
	/// Takes the page's login payload as base64 text of a flat JSON object whose values are all
	/// strings.
	/// </summary>
	public void LoadLoginData(string data)
	{
		byte[] dataArray = System.Convert.FromBase64String(data);
		
		var response = JsonReader.Deserialize<Dictionary<string, string>>(System.Text.Encoding.UTF8.GetString(dataArray));

		// Indexing response throws KeyNotFoundException if vid, session_key, app_id or window_id
		// is missing; only referer_id is optional.
		currentParams = new Dictionary<string, string>();
		currentParams.Add("uid", response["vid"]);
		currentParams.Add("session_key", response["session_key"]);
		currentParams.Add("app_id", response["app_id"]);
		currentParams.Add("window_id", response["window_id"]);
		
		string referer = string.Empty;
		if(response.TryGetValue("referer_id", out referer))
		{
			currentParams.Add("referer", referer);
		}
		
		// uid and data must be set before GetAuthRequest, which reads both; data keeps the raw
		// base64 text, not the decoded JSON.
		uid = currentParams["uid"];
		this.data = data;
		
		Debug.Log("Data :" + data);
		
		AuthRequest request = GetAuthRequest();
		
		StartCoroutine(RequestAuthCoroutine(request));
	}

	public override void InviteFriends ()
	{
		Debug.Log("Invite friends called");
		// The text is spliced into a single-quoted JavaScript literal, so it must not contain a
		// single quote or backslash.
		string inviteText = "Play this game";
		Application.ExternalEval(
			"mailru.app.friends.invite({text:'" + inviteText + "'});"
		);
	}

	/// <summary>
	/// Receives the JSON array of user ids sent by the listener registered in Auth and parses it as
	/// integers.
	/// </summary>
	public void InviteFriendsCallback(string data)
	{
		Debug.Log("Friends callback: " + data);

		var uids = JsonReader.Deserialize<List<int>>(data);
		foreach (int uid in uids)
		{
			Debug.Log("Uid: " + uid);
		}
	}

	public override bool IsFriendsSupported()
	{
		return true;
	}

	public override void ShareCollectArtifact (Artifact artifact)
	{
		// Leaves full screen before the post goes to the page.
		Screen.fullScreen = false;

		// Template values handed to the IntegrationService title, text and button getters together
		// with the event key, KindKind and current campaign.
		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		stringsParams.Add("artifactName", Localization.Localize(artifact.ArtifactKind.ToString()));
		stringsParams.Add("artifactDescr", Localization.Localize(artifact.ArtifactKind + "Descr"));
		stringsParams.Add("artifactLevel", artifact.Level.ToString());

		// Yields for example wallImages50x50/<language>/Artifact/<kind>.png; CallStreamPublish
		// prefixes it with the image host.
		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/Artifact/" + artifact.ArtifactKind + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("collect", KindKind.Artifact, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("collect", KindKind.Artifact, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("collect", KindKind.Artifact, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	public override void ShareWin (int starsCount, DifficultyLevel difficultyLevel)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		// The post describes the next unlocked or endless level, while levelNumber is the index of
		// the level just played.
		LevelConfig nextLevel = Session.DetectNextUnlockedOrEndlessLevel();
		string levelName = nextLevel.Name;
		stringsParams.Add("nextLevelName", Localization.Localize(levelName + "Name"));
		stringsParams.Add("nextLevelDescr", Localization.Localize(levelName + "Descr"));
		stringsParams.Add("levelNumber", Session.CurrentLevel.Index.ToString());
		stringsParams.Add("difficultyLevel", Localization.Localize(difficultyLevel.ToString()));
		// The star text comes from Utils.Multiply, while the image below uses the plain count.
		stringsParams.Add("starCount", Utils.Multiply("*", starsCount));

		// With 3 stars this becomes wallImages50x50/<language>/Win/<campaign>_3.png.
		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/Win/" + Session.sessionPlayer.CurrentCampaign + "_" + starsCount + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("win", KindKind.None, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("win", KindKind.None, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("win", KindKind.None, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	public override void ShareUpgrade (BuildingKind kind, int level)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		stringsParams.Add("buildingName", Localization.Localize(kind.ToString()));
		// Building descriptions use the DescriptionSmall key suffix, unlike the Descr suffix used
		// for artifacts and monsters.
		stringsParams.Add("buildingDescr", Localization.Localize(kind + "DescriptionSmall"));
		stringsParams.Add("buildingLevel", level.ToString());

		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/Building/" + kind + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("upgrade", KindKind.Building, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("upgrade", KindKind.Building, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("upgrade", KindKind.Building, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	public override void ShareUnlock (BuildingKind kind)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		stringsParams.Add("buildingName", Localization.Localize(kind.ToString()));
		stringsParams.Add("buildingDescr", Localization.Localize(kind + "DescriptionSmall"));

		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/Building/" + kind + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("unlock", KindKind.Building, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("unlock", KindKind.Building, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("unlock", KindKind.Building, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	public override void ShareUpgrade (MonsterKind kind, int level)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		stringsParams.Add("unitName", Localization.Localize(kind.ToString()));
		stringsParams.Add("unitDescr", Localization.Localize(kind + "Descr"));
		stringsParams.Add("unitLevel", level.ToString());

		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/Monster/" + kind + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("upgrade", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("upgrade", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("upgrade", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	public override void ShareUnlock (MonsterKind kind)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		stringsParams.Add("unitName", Localization.Localize(kind.ToString()));
		stringsParams.Add("unitDescr", Localization.Localize(kind + "Descr"));

		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/Monster/" + kind + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("unlock", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("unlock", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("unlock", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	public override void ShareUpgrade (SpellKind kind, int level)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		stringsParams.Add("spellName", Localization.Localize(kind.ToString()));
		// Spell descriptions use the _Desc key suffix.
		stringsParams.Add("spellDescr", Localization.Localize(kind + "_Desc"));
		stringsParams.Add("spellLevel", level.ToString());

		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/Spell/" + kind + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("upgrade", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("upgrade", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("upgrade", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	public override void ShareUnlock (SpellKind kind)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		stringsParams.Add("spellName", Localization.Localize(kind.ToString()));
		stringsParams.Add("spellDescr", Localization.Localize(kind + "_Desc"));

		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/Spell/" + kind + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("unlock", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("unlock", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("unlock", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	public override void ShareLevelUp (int level)
	{
		Screen.fullScreen = false;

		Dictionary<string, string> stringsParams = new Dictionary<string, string>();
		stringsParams.Add("level", level.ToString());

		// The image depends only on the campaign, not on the level reached.
		string image = "wallImages50x50/" + Localization.instance.currentLanguage + "/LevelUp/LevelUp" + Session.sessionPlayer.CurrentCampaign + ".png";

		CallStreamPublish(
			Session.IntegrationService.GetShareImageTitle("levelUp", KindKind.None, Session.sessionPlayer.CurrentCampaign, stringsParams),
			Session.IntegrationService.GetShareText("levelUp", KindKind.None, Session.sessionPlayer.CurrentCampaign, stringsParams),
			image,
			Session.IntegrationService.GetShareButtonText("levelUp", KindKind.None, Session.sessionPlayer.CurrentCampaign, stringsParams),
			"param=1"
		);
	}

	/// <summary>
	/// Every caller passes param=1 as actionHref.
	/// </summary>
	private void CallStreamPublish(string title, string text, string image, string actionText, string actionHref)
	{
		// The field names of MoiMirStreamObject and MoiMirActionLinks become the JSON keys the
		// page receives.
		MoiMirStreamObject o = new MoiMirStreamObject();
		o.title = title;
		o.text = text;
		o.img_url = "http://images.example/public/images/" + image;

		MoiMirActionLinks link = new MoiMirActionLinks();
		link.text = actionText;
		link.href = actionHref;

		o.action_links = new MoiMirActionLinks[]{link};

		// The JSON is inserted as an object literal argument to mailru.common.stream.post, so its
		// text is executed as JavaScript.
		string objectString = JsonWriter.Serialize(o);
		Debug.Log("Moimir CallStreamPublish with external eval: " + objectString);
		Application.ExternalEval(
			"mailru.common.stream.post(" + objectString + ");"
		);
	}

	public override string GetPartnerCurrencyIcon ()
	{
		return "mailru";
	}

	public override bool CanShare ()
	{
		return true;
	}

	public override string GetPartnerName ()
	{
		return "MOIMIR_RU";
	}


	public override AuthRequest GetAuthRequest() 
	{
		// Sends the uid and raw base64 login data from LoadLoginData under the mma tag.
		return new AuthRequestWithData(this.uid, "mma", this.data);
	}

	public override void Purchase (ItemType type)
	{
		InitPayment request = InitPaymentRequest();
		// InitPaymentRequest yields null when there is no auth or wrapping fails; the purchase
		// then stops silently.
		if(request == null)
		{
			return;
		}

		request.type = type.ToString();

		ProcessPayment(
			request,
			(string s) => {
				// The string s is spliced in three times as a JavaScript expression, so it must be
				// JSON object text carrying service_id, service_name and mailiki_price.
				Application.ExternalEval("mailru.app.payments.showDialog({service_id: " + s + ".service_id, service_name: " + s + ".service_name, mailiki_price: " + s + ".mailiki_price})");
				Screen.fullScreen = false;
			}
		);
	}

	public override void SyncFriends (string data)
	{

	}


	public InitPayment InitPaymentRequest()
	{
		if(Session.IntegrationService.currentAuth == null)
		{
			return null;
		};
		
		// Uses the same MOIMIR_RU name that GetPartnerName returns.
		InitPayment request = new InitPayment("MOIMIR_RU");
		try
		{
            // Any exception from wrapping is logged and turned into a null result.
            Session.IntegrationService.WrapRequest(request);
			return request;
		}
		catch(System.Exception exp)
		{
			Debug.LogError("Error:" + exp);
		}
		return null;
	}

	public override string GetItemPrice (ItemType type)
	{
		// ItemType.purchase_30_rubies gives key oka_purchase_30_rubies; the price is whatever text
		// the localization holds.
		string itemKey = "oka_";

		itemKey += type.ToString();
		
		return Localization.Localize(itemKey);
	}

	public override void OnAuthorized ()
	{
		// The base behaviour runs first, then the profile, friends and referer are sent.
		base.OnAuthorized ();

		SyncMyInfo();
		SyncMyFriends();
		ReportReferer();
	}

	public void SyncMyInfo()
	{
		// Takes the first user of the list; sex 0 becomes male and any other value female, and
		// name, pic and sex go to LoadMyInfo.
		Application.ExternalEval(
			"mailru.common.users.getInfo(function(user_list) {" +
			"var user = user_list[0];" +
			"if(user.sex == 0){user.sex = 'male'}else{user.sex = 'female'}" +
			"SendMessageToUnity('IntegrationService', 'LoadMyInfo', JSON.stringify({name: user.first_name, pic: user.pic, sex: user.sex}))})"
		);	
	}
	
	public void LoadMyInfo(string data)
	{
		Debug.Log("My info: " + data);

		JsonReader reader = new JsonReader(data);
		// Field names of MoiMirMyInfo must match the keys name, pic and sex sent by SyncMyInfo.
		var myInfo = reader.Deserialize<MoiMirMyInfo>();

		StartCoroutine(
			base.SendPostRequest(
				Session.IntegrationService.SyncMyInfoRequest(myInfo.name, myInfo.name, myInfo.sex),
				(WWWRequest www) => {
				Debug.Log("Sync my info done");
				}
			)
		);
	}

	public void SyncMyFriends()
	{
		// Fetches friends who use the app, then their profiles, and sends uid, first_name,
		// last_name and pic to LoadMyFriends. If the list is empty, no message is sent.
		Application.ExternalEval(
			"mailru.common.friends.getAppUsers(function(list) {" +
			"if(list.length > 0)" +
			"{" +
			"var friends = []; " +
			"mailru.common.users.getInfo(function(user_list) {" +
			"for(i in user_list){" +
			"friends.push({" +
			"uid: user_list[i].uid, " +
			"first_name: user_list[i].first_name, " +
			"last_name: user_list[i].last_name, " +
			"pic: user_list[i].pic" +
			"});" +
			"}" +

			"SendMessageToUnity('IntegrationService', 'LoadMyFriends', JSON.stringify(friends));" +
			"}, list);}});"
		);
	}
	
	public void LoadMyFriends(string data)
	{
		Debug.Log("Friends: " + data);

		JsonReader reader = new JsonReader(data);
		// Elements come back as untyped dictionaries, which are copied field by field below.
		var response = reader.DeserializeArray<MoiMirFriendInfo>();

		List<MoiMirFriendInfo> friendsInfo = new List<MoiMirFriendInfo>();

		if (response.GetType().IsArray)
		{
			foreach(object keyValuePair in (System.Collections.IEnumerable)response)
			{
				var dict = (Dictionary<string, object>) keyValuePair;

				MoiMirFriendInfo info = new MoiMirFriendInfo();

				// Each value is cast to string, so a non-string uid or name in the JSON throws
				// InvalidCastException.
				info.uid = (string)dict["uid"];
				info.first_name = (string)dict["first_name"];
				info.last_name = (string)dict["last_name"];
				info.pic = (string)dict["pic"];

				friendsInfo.Add(info);
			}
		}
		// With no friends no request is sent.
		if(friendsInfo.Count == 0)
		{
			return;
		}
		
		List<SyncFriend> friends = new List<SyncFriend>();
		foreach(var friend in friendsInfo)
		{
			// SyncFriend takes the picture before the last name.
			friends.Add(
				new SyncFriend(friend.uid, friend.first_name, friend.pic, friend.last_name)
			);
		}
		Debug.Log("Will sync " + friends.Count + " friends");

		StartCoroutine(
			Session.IntegrationService.SendPostRequestArray<SyncFriend>(Session.IntegrationService.SyncFriendsRequest(friends), friends, (WWWRequest request) => {
				Debug.Log("Sync my friends done");

				// Decodes the server reply and replaces the game's friend list with it.
				GetFriendsResponse r = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request);
				Session.IntegrationService.UpdateFriends(r.friends);
			}, (WWWRequest request) => {
			})
		);
	}

	private void ReportReferer()
	{
		string referer = string.Empty;
		// Only reports when LoadLoginData found referer_id in the login payload.
		if(currentParams.TryGetValue("referer", out referer))
		{
			Debug.Log("Report referer");
			Session.IntegrationService.ReportRefererRequest(referer);
		}
	}
}

/// <summary>
/// Field names match the keys built by the page script in SyncMyFriends.
/// </summary>
public class MoiMirFriendInfo
{
	public string uid;
	public string first_name;
	public string last_name;
	public string pic;

	public MoiMirFriendInfo() {}
}

public class MoiMirMyInfo
{
	public string name;
	public string pic;
	public string sex;

	public MoiMirMyInfo() {}
}

/// <summary>
/// Serialized by CallStreamPublish; title, text, img_url and action_links are the keys the stream
/// post receives.
/// </summary>
public class MoiMirStreamObject
{
	public string title;
	public string text;
	public string img_url;
	public MoiMirActionLinks[] action_links;

	public MoiMirStreamObject() {}
}

public class MoiMirActionLinks
{
	public string text;
	public string href;

	public MoiMirActionLinks() {}
}
