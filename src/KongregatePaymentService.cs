/*
 * Web platform for Kongregate that signs in, shares through the shout box and buys items through
 * the Kongregate JavaScript API. Init must run first, because it injects the page functions that
 * Purchase and sharing call and asks the API to call OnKongregateAPILoaded. That callback builds
 * the auth request from the user's id, name and token, with guests using the device id as uid. It
 * also registers a login listener that leads to OnKongregateUserSignedIn, which switches the
 * account to the signed-in user. After authorization, players who are not guests sync their
 * profile and friends through SyncMyInfo.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

internal class KongregatePaymentService : AbstractWebPlatform
{


    /// <summary>
    /// uid starts as the given userid and is replaced by any uid= parameter in the page source URL;
    /// if the URL has no '?' or '&amp;', nothing is parsed.
    /// </summary>
    public override void ParseParams(string userid = "")
    {
        uid = userid;

        string[] arr = Application.srcValue.Split(new char[] {'?', '&'});
        if (arr.Length > 1)
        {
            foreach (string item in arr)
            {
                if (item.Contains("uid="))
                {
                    // Splitting at the first '=' keeps any later '=' signs in the value, so
                    // data=a=b yields a=b; a later matching parameter overwrites an earlier one.
                    string[] vals = item.Split(new char[] { '=' }, 2);
                    uid = vals[1].Trim();
                }
                else if (item.Contains("data="))
                {
                    string[] vals = item.Split(new char[] { '=' }, 2);
                    data = vals[1].Trim();
                }
            }
        }
    }

	public override void ShareCollectArtifact(Artifact artifact)
	{
		// Every share method leaves fullscreen first, then fills a placeholder map and asks the
		// integration service for the share text for an action key, a kind and a campaign. It then
		// posts that text through CallStreamPublish.
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();
		map.Add("artifactName", Localization.Localize(artifact.ArtifactKind.ToString()));
		map.Add("artifactDescr", Localization.Localize(artifact.ArtifactKind + "Descr"));
		map.Add("artifactLevel", artifact.Level.ToString());

		// This method reads the campaign from Session.LoadSave(), while the other share methods
		// use Session.sessionPlayer.
		CallStreamPublish(Session.IntegrationService.GetShareText("collect", KindKind.Artifact, Session.LoadSave().CurrentCampaign, map));
	}

	public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();

		// The level's Name is the root of two localization keys: a level named Swamp looks up
		// SwampName and SwampDescr.
		LevelConfig nextLevelConfig = Session.DetectNextUnlockedOrEndlessLevel();

		string nextLevelName = nextLevelConfig.Name;
		map.Add("nextLevelName", Localization.Localize(nextLevelName + "Name"));
		map.Add("nextLevelDescr", Localization.Localize(nextLevelName + "Descr"));
		// levelNumber is the index of the level just played, taken from Session.CurrentLevel, not
		// the index of the next level.
		map.Add("levelNumber", Session.CurrentLevel.Index.ToString());
		map.Add("difficultyLevel", Localization.Localize(difficultyLevel.ToString()));
		map.Add("starCount", Utils.Multiply("*", starsCount));

		// Win and level-up shares pass KindKind.None because no building, unit or spell is
		// involved.
		CallStreamPublish(Session.IntegrationService.GetShareText("win", KindKind.None, Session.sessionPlayer.CurrentCampaign, map));
	}

	public override void ShareUpgrade(BuildingKind kind, int level)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();

		map.Add("buildingName", Localization.Localize(kind.ToString()));
		map.Add("buildingDescr", Localization.Localize(kind + "DescriptionSmall"));
		map.Add("buildingLevel", level.ToString());

		CallStreamPublish(Session.IntegrationService.GetShareText("upgrade", KindKind.Building, Session.sessionPlayer.CurrentCampaign, map));
	}

	public override void ShareUnlock(BuildingKind kind)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();

		map.Add("buildingName", Localization.Localize(kind.ToString()));
		map.Add("buildingDescr", Localization.Localize(kind + "DescriptionSmall"));

		CallStreamPublish(Session.IntegrationService.GetShareText("unlock", KindKind.Building, Session.sessionPlayer.CurrentCampaign, map));
	}

	public override void ShareUpgrade(MonsterKind kind, int level)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();

		map.Add("unitName", Localization.Localize(kind.ToString()));
		map.Add("unitDescr", Localization.Localize(kind + "Descr"));
		map.Add("unitLevel", level.ToString());

		CallStreamPublish(Session.IntegrationService.GetShareText("upgrade", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, map));
	}

	public override void ShareUnlock(MonsterKind kind)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();

		map.Add("unitName", Localization.Localize(kind.ToString()));
		map.Add("unitDescr", Localization.Localize(kind + "Descr"));

		CallStreamPublish(Session.IntegrationService.GetShareText("unlock", KindKind.Monster, Session.sessionPlayer.CurrentCampaign, map));
	}

	public override void ShareUpgrade(SpellKind kind, int level)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();

		map.Add("spellName", Localization.Localize(kind.ToString()));
		// Spell descriptions use the _Desc suffix, unlike the Descr suffix used for units and
		// artifacts.
		map.Add("spellDescr", Localization.Localize(kind + "_Desc"));
		map.Add("spellLevel", level.ToString());

		CallStreamPublish(Session.IntegrationService.GetShareText("upgrade", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, map));
	}

	public override void ShareUnlock(SpellKind kind)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();

		map.Add("spellName", Localization.Localize(kind.ToString()));
		map.Add("spellDescr", Localization.Localize(kind + "_Desc"));

		CallStreamPublish(Session.IntegrationService.GetShareText("unlock", KindKind.Spell, Session.sessionPlayer.CurrentCampaign, map));
	}

	public override void ShareLevelUp(int level)
	{
		Screen.fullScreen = false;
		Dictionary<string, string> map = new Dictionary<string, string>();

		map.Add("level", level.ToString());

		CallStreamPublish(Session.IntegrationService.GetShareText("levelUp", KindKind.None, Session.sessionPlayer.CurrentCampaign, map));
	}

	public override void Init(IPurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
	{
		base.Init(anPurchaseCallback, aCallback, userid);
		// initAPI is told to call OnKongregateAPILoaded on the IntegrationService object. The
		// script also defines isGuest, a Purchase function that shows guests the registration box
		// instead of buying, and a PurchaseCallback that forwards results to this class's
		// PurchaseCallback.
		Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('IntegrationService', 'OnKongregateAPILoaded') };" +
			"var sdUnity = kongregateUnitySupport.getUnityObject();" +
			"function SendMessageToUnity(obj, method, params){ sdUnity.SendMessage(obj, method, params) }" +
			"function isGuest(){ return kongregate.services.isGuest() }" +
			"function Purchase(item){ if(isGuest()){kongregate.services.showRegistrationBox()}else{kongregate.mtx.purchaseItems([item], PurchaseCallback)}}" +
			"function PurchaseCallback(result){ SendMessageToUnity('IntegrationService', 'PurchaseCallback', result) }");
	}

	public override AuthRequest GetAuthRequest()
	{
		// The kga source and data, either name|token or name|token|guest, are sent to the server
		// together with the uid.
		AuthRequestWithData authRequest = new AuthRequestWithData(uid, "kga", data);
		return authRequest;
	}

	public void OnKongregateAPILoaded(string userInfoString)
	{
		// Returns at once when an auth already exists, so a repeated load neither authenticates
		// again nor adds a second login listener.
		if (Session.IntegrationService.CurrentAuth != null)
		{
			//already authenticated
			return;
		}
		Debug.Log("API Loaded: " + userInfoString);
		// The expected shape is id|name|token, the same order the login listener below sends:
		// 123|bob|tok gives uid 123 and data bob|tok, and any other piece count skips auth.
		string[] userInfo = userInfoString.Split('|');

		if (userInfo.Length != 3)
		{
			// no userInfo - skip auth
			return;
		}

		uid = userInfo[0];
		data = userInfo[1] + "|" + userInfo[2];
		
		// Guest example: 0|Guest|tok sets uid to the device id and data to Guest|tok|guest;
		// OnAuthorized checks for that suffix.
		if (uid == "0")
		{
			//  for guest we should use device id
			uid = GlobalSetup.DeviceID;
			data += "|guest";
		}

		AuthRequest authRequest = GetAuthRequest();

		// Authentication runs as a coroutine, and the login listener is registered right after
		// without waiting for it to finish.
		StartCoroutine(RequestAuthCoroutine(authRequest));

		// subscribe for login event
		Application.ExternalEval("kongregate.services.addEventListener('login', function(){" +
			"var services = kongregate.services;" +
			"var params=[services.getUserId(), services.getUsername(), services.getGameAuthToken()].join('|');" +
			"sdUnity.SendMessage('IntegrationService', 'OnKongregateUserSignedIn', params);" +
			"});");
	}

	public override void OnAuthorized()
	{
		base.OnAuthorized();
		// Guests, marked by the |guest suffix, skip the profile and friends sync.
		if (!data.EndsWith("|guest"))
		{
			SyncMyInfo();
		}
	}

	public void OnKongregateUserSignedIn(string userInfoString)
	{
		string[] userInfo = userInfoString.Split('|');

		if (userInfo.Length != 3)
		{
			// no userInfo - skip auth
			return;
		}

		string userId = userInfo[0];
		string userName = userInfo[1];
		string authToken = userInfo[2];
		
		// Asks the server to switch to the signed-in user id, passing name|token as data. uid, the
		// server save and the profile sync change only on success, so a refusal leaves the guest
		// session in place.
		Session.IntegrationService.ChangeUid(userId, userName + "|" + authToken, delegate(ChangeUidResponse response) {
			if (response.success)
			{
				uid = userId;
				Session.SaveToServer(false, true, true);
				SyncMyInfo();
			}
		});
	}

	public override void Auth(string userid)
	{
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());

		Application.ExternalEval("kongregate.services.showInvitationBox({content: 'Come try out this awesome game!'});");
	}

	public override bool IsFriendsSupported()
	{
		return true;
	}

    public override string GetPartnerCurrencyIcon()
    {
        return "kongregate";
    }

	public override void Purchase(ItemType type)
	{
		// Calls the page's Purchase function from Init with the enum name as the item identifier,
		// for example Purchase('purchase_100_rubies').
		Application.ExternalEval("Purchase('" + type + "')");
	}

    public void PurchaseCallback(string result)
    {
        Debug.Log("Kongregate purchase callback: " + result);
    }

    public override void SyncFriends(string data)
	{
	}

	public InitPayment InitPaymentRequest()
	{
		if (Session.IntegrationService.currentAuth == null)
		{
			//we are single player
			return null;
		}

		InitPayment objectToSend = new InitPayment("KONGREGATE");

		//add general variables to each request
		try
		{
			Session.IntegrationService.WrapRequest(objectToSend);

			return objectToSend;
		}
		catch (Exception ex)
		{
			Debug.LogError("Error:" + ex);
		}
		return null;
	}

    public override bool CanShare()
    {
        return true;
    }

	public override string GetPartnerName()
	{
		return "KONGREGATE";
	}

	public override string GetItemPrice(ItemType type)
	{
		// Example: purchase_100_rubies reads the localized key kga_purchase_100_rubies as its
		// price.
		String typeKey = "kga_";
		typeKey += type.ToString();
		return Localization.Localize(typeKey);
	}

    public void SyncMyInfo()
    {
        // The sync runs as a chain of three steps. It fetches this user's info with friend ids,
        // posts the name, avatar and gender to the game server, then fetches all friends in one
        // call and posts them as a friend sync.
        string kgApiUrl = "http://api.kongregate.com/api/user_info.json?user_id=" + uid + "&friends=true";

        Debug.Log("Sync my kg info to url: " + kgApiUrl);
        try
        {
            StartCoroutine(SendSimpleRequestToUrl(kgApiUrl, delegate(string s)
            {
                Debug.Log("Response: " + s);
                JsonReader jsonReader = new JsonReader(s);
                KongregateUserInfo kongregateUserInfo = jsonReader.Deserialize<KongregateUserInfo>();

                // A failed lookup stops the whole chain, so neither the profile nor the friends
                // are synced.
                if (!kongregateUserInfo.success)
                {
                    return;
                }

                Debug.Log("Username: " + kongregateUserInfo.user_vars.username + ", avatar url: " + kongregateUserInfo.user_vars.avatar_url);

                // The profile post and the friends lookup start independently, and neither one
                // waits for the other.
                StartCoroutine(SendPostRequest(Session.IntegrationService.SyncMyInfoRequest(kongregateUserInfo.user_vars.username, 
                    kongregateUserInfo.user_vars.avatar_url, kongregateUserInfo.user_vars.gender), delegate(WWWRequest www)
                {
                    Debug.Log("Sync my info done");
                }));

                List<string> friendIds = kongregateUserInfo.friend_ids;
                // With no friend ids the chain ends after the profile post.
                if (friendIds != null && friendIds.Count > 0)
                {
                    // Example: friend ids 5 and 9 give a URL ending in user_ids=5,9.
                    kgApiUrl = "http://api.kongregate.com/api/user_info.json?user_ids=" + string.Join(",", friendIds.ToArray());
                Debug.Log("Get friends url: " + kgApiUrl);
                StartCoroutine(SendSimpleRequestToUrl(kgApiUrl, delegate(string s2)
                {
                    Debug.Log("Response: " + s2);
                    JsonReader jsonReader2 = new JsonReader(s2);
                    KongregateFriendInfo kongregateFriendInfo = jsonReader2.Deserialize<KongregateFriendInfo>();

                    if (kongregateFriendInfo.success)
                    {
                        List<SyncFriend> friends = new List<SyncFriend>();
                        foreach (KongregateUserInfo item in kongregateFriendInfo.users)
                        {
                            // Only id, username and avatar are passed; the fourth SyncFriend
                            // argument is null.
                            friends.Add(new SyncFriend(item.user_id, item.user_vars.username, item.user_vars.avatar_url, null));
                        }

                        // The server's reply to the friends sync is decoded as the friend list and
                        // passed to UpdateFriends; the error callback does nothing.
                        StartCoroutine(Session.IntegrationService.SendPostRequestArray(Session.IntegrationService.SyncFriendsRequest(friends), friends,
                            delegate(WWWRequest request)
                            {
                                Debug.Log("Sync my friends done");
                            GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request);
                                Session.IntegrationService.UpdateFriends(response.friends);
                            },
                            delegate(WWWRequest request)
                            {
                            }));
                    }
                }));
            }
            }));
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
        
    }
    
    private void CallStreamPublish(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}

		// The escaping matches the PayPal path, because the text is placed inside a single-quoted
		// JavaScript literal.
		text = text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
		// isGuest comes from the script injected in Init, so guests never see the shout box.
		Application.ExternalEval("if(!isGuest()){kongregate.services.showShoutBox('" + text + "')}");
	}
}
