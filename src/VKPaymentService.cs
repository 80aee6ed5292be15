/*
 * Implements the VK web platform by calling JavaScript functions in the hosting page through
 * Application.ExternalEval for invites, payments, friend syncing and sharing. ParseParams copies
 * the page-supplied staticData into data before the base parsing. GetAuthRequest then sends uid
 * together with that raw data. After authorization the page is asked to run SyncFriends.
 * SyncFriends(string) parses friend JSON, throws a deserialized Error when one is tagged, and
 * otherwise posts the friends to the server and stores the friends list it returns. Each share
 * method builds a dictionary of localized strings, serializes it to JSON and passes it as a
 * JavaScript object literal.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

internal class VKPaymentService : AbstractWebPlatform
{
	//Только для VK
	public static string staticData = String.Empty;

	//Переопределяем для отсылки доп.данных VK
	public override void ParseParams (string userid = "")
	{
		// staticData must be filled before this runs; it is copied before base.ParseParams so the
		// base parsing and GetAuthRequest both see it.
		data = staticData;
		base.ParseParams (userid);
	}

	public override void Auth (string userid)
	{
		AuthRequest request = GetAuthRequest();
		// userid is ignored; uid and data come from ParseParams.
		StartCoroutine(RequestAuthCoroutine(request));
	}

	public override void InviteFriends ()
	{
		// The player leaves full screen before the page-side invite box is requested.
		Screen.fullScreen = false;
		Application.ExternalEval("VKCallMethod(\"showInviteBox\");");
	}

	public override bool IsFriendsSupported ()
	{
		return true;
	}

	public override string GetPartnerCurrencyIcon() {
		return "vkontakte";
	}
	
	public override bool CanShare() {
		return true;
	}

	public override string GetPartnerName() {
		return "VKONTAKTE_RU";
	}

	public override void Purchase (ItemType type)
	{
		Screen.fullScreen = false;
		// The ItemType name goes in single quotes, e.g. OpenPaymentVk('premium_account').
		Application.ExternalEval("OpenPaymentVk('"+type+"')");
	}

	public override AuthRequest GetAuthRequest ()
	{
		// Uses uid and data as set by ParseParams, with the fixed "vka" tag.
		AuthRequest request = new AuthRequestWithData(uid,"vka",data);
		return request;
	}

	public override string GetItemPrice (ItemType type)
	{
		// The price text comes from localization under "vka_" plus the type name, e.g.
		// "vka_purchase_100_rubies".
		string id = "vka_";

		id += type.ToString();
		return Localization.Localize(id);
	}

	public override void OnAuthorized ()
	{
		// The page's SyncFriends is started before the base authorization handling runs.
		Application.ExternalEval("SyncFriends()");
		base.OnAuthorized ();
	}
	
	public override void SyncFriends (string data)
	{
		JsonReaderSettings settings = new JsonReaderSettings();
		settings.AllowUnquotedObjectKeys = true;
		JsonReader reader = new JsonReader(data,settings);
		object receivedObject = reader.Deserialize();
		
		// An error payload is recognised by a "_t" field equal to Error's full or
		// assembly-qualified name. The text is then deserialized again as Error and thrown to the
		// caller.
		IDictionary<string,object> map = receivedObject as IDictionary<string,object>;
		object hint;
		if (map != null && map.TryGetValue("_t", out hint) && hint is string &&
		    ((string)hint == typeof(Error).FullName || (string)hint == typeof(Error).AssemblyQualifiedName)) {
			//Try to read the error returned and pass it to error event handlers
			throw new JsonReader(data,settings).Deserialize<Error>();
		}
		
		// Only a non-empty JSON array is posted; null, an empty array or any non-error object is
		// ignored. The same text is parsed a second time into typed SyncFriend records.
		if (receivedObject != null && receivedObject.GetType().IsArray) {
			Array array = (Array) receivedObject;
			if (array.Length > 0) {
				SyncFriend[] syncFriends = new JsonReader(data,settings).Deserialize<SyncFriend[]>();
				List<SyncFriend> list = syncFriends.ToList<SyncFriend>(); 
				// On success the response's friends replace the local list; the failure callback
				// does nothing.
				StartCoroutine(Session.IntegrationService.SendPostRequestArray<SyncFriend>(Session.IntegrationService.SyncFriendsRequest(list), list,
					(WWWRequest request) =>
					{
						GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request);
						Session.IntegrationService.UpdateFriends(response.friends);
					},
					(WWWRequest request) =>
					{
					}));
			}
		}
	}

	//Пользовательские реализации socials
	public override void ShareLevelUp(int level) {
		// Share pattern: language and campaign go in single quotes, while the extras JSON is
		// inlined unquoted as an object literal; for level 5 the extras are {"level":"5"}.
		Dictionary<string,string> extras = new Dictionary<string, string>();
		extras.Add("level",level.ToString());
		string extrasJson = JsonWriter.Serialize(extras);
		Application.ExternalEval("shareLevelUp('"+Localization.instance.currentLanguage+"','"+Session.sessionPlayer.CurrentCampaign+"',"+extrasJson+");");
	}
	
	public override void ShareUnlock(MonsterKind kind) {
		Dictionary<string,string> extras = new Dictionary<string, string>();
		extras.Add("unitName",Localization.Localize(kind.ToString()));
		// Monster description keys use the "Descr" suffix; spells use "_Desc" and buildings use
		// "DescriptionSmall".
		extras.Add("unitDescr",Localization.Localize(kind.ToString()+"Descr"));
		string extrasJson = JsonWriter.Serialize(extras);
		Application.ExternalEval("shareUnlock('"+Localization.instance.currentLanguage+"','"+Session.sessionPlayer.CurrentCampaign+
		                          "','Monster','"+kind+"',"+extrasJson+");");
	}

	public override void ShareUpgrade (MonsterKind kind,int level)
	{
		Dictionary<string,string> extras = new Dictionary<string, string>();
		extras.Add("unitName",Localization.Localize(kind.ToString()));
		extras.Add("unitDescr",Localization.Localize(kind.ToString()+"Descr"));
		extras.Add("unitLevel",level.ToString());
		string extrasJson = JsonWriter.Serialize(extras);
		Application.ExternalEval("shareUpgrade('"+Localization.instance.currentLanguage+"','"+Session.sessionPlayer.CurrentCampaign+
		                          "','Monster','"+kind+"',"+extrasJson+");");
	}
	
	public override void ShareUnlock(SpellKind kind) {
		Dictionary<string,string> extras = new Dictionary<string, string>();
		extras.Add("spellName",Localization.Localize(kind.ToString()));
		extras.Add("spellDescr",Localization.Localize(kind.ToString()+"_Desc"));
		string extrasJson = JsonWriter.Serialize(extras);
		Application.ExternalEval("shareUnlock('"+Localization.instance.currentLanguage+"','"+Session.sessionPlayer.CurrentCampaign+
		                          "','Spell','"+kind+"',"+extrasJson+");");
	}
	
	public override void ShareUpgrade(SpellKind kind,int level) {
		Dictionary<string,string> extras = new Dictionary<string, string>();
		extras.Add("spellName",Localization.Localize(kind.ToString()));
		extras.Add("spellDescr",Localization.Localize(kind.ToString()+"_Desc"));
		extras.Add("spellLevel",level.ToString());
		string extrasJson = JsonWriter.Serialize(extras);
		Application.ExternalEval("shareUpgrade('"+Localization.instance.currentLanguage+"','"+Session.sessionPlayer.CurrentCampaign+
		                          "','Spell','"+kind+"',"+extrasJson+");");
	}
	
	public override void ShareUnlock(BuildingKind kind) {
		Dictionary<string,string> extras = new Dictionary<string, string>();
		extras.Add("buildingName",Localization.Localize(kind.ToString()));
		extras.Add("buildingDescr",Localization.Localize(kind.ToString()+"DescriptionSmall"));
		string extrasJson = JsonWriter.Serialize(extras);
		Application.ExternalEval("shareUnlock('"+Localization.instance.currentLanguage+"','"+Session.sessionPlayer.CurrentCampaign+
		                          "','Building','"+kind+"',"+extrasJson+");");
	}
	
	public override void ShareUpgrade(BuildingKind kind,int level) {
		Dictionary<string,string> extras = new Dictionary<string, string>();
		extras.Add("buildingName",Localization.Localize(kind.ToString()));
		extras.Add("buildingDescr",Localization.Localize(kind.ToString()+"DescriptionSmall"));
		extras.Add("buildingLevel",level.ToString());
		string extrasJson = JsonWriter.Serialize(extras);
		Application.ExternalEval("shareUpgrade('"+Localization.instance.currentLanguage+"','"+Session.sessionPlayer.CurrentCampaign+
		                          "','Building','"+kind+"',"+extrasJson+");");
	}
	
	public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel) {
		Dictionary<string,string> extras = new Dictionary<string, string>();
		// The message advertises the next unlocked or endless level, whose Name is the prefix for
		// its "Name" and "Descr" keys.
		LevelConfig levelConfig = Session.DetectNextUnlockedOrEndlessLevel();
		string nextlevelName = levelConfig.Name;
		
		extras.Add("nextLevelName",Localization.Localize(nextlevelName+"Name"));
		extras.Add("nextLevelDescr",Localization.Localize(nextlevelName+"Descr"));
		extras.Add("levelNumber",Session.CurrentLevel.Index.ToString());
		extras.Add("difficultyLevel",Localization.Localize(difficultyLevel.ToString()));
		extras.Add("starCount",Utils.Multiply("*",starsCount));
	
		string extrasJson = JsonWriter.Serialize(extras);
		// starsCount is also passed raw as the quoted third argument, alongside starCount in the
		// extras.
		Application.ExternalEval("shareWin('"+Localization.instance.currentLanguage+"','"+Session.sessionPlayer.CurrentCampaign+
		                          "','"+starsCount+"',"+extrasJson+");");
	}
	
	public override void ShareCollectArtifact(Artifact artifact) {
		Dictionary<string,string> extras = new Dictionary<string, string>();
		extras.Add("artifactName",Localization.Localize(artifact.ArtifactKind.ToString()));
		extras.Add("artifactDescr",Localization.Localize(artifact.ArtifactKind.ToString()+"Descr"));
		extras.Add("artifactLevel",artifact.Level.ToString());
		
		string extrasJson = JsonWriter.Serialize(extras);
		// The campaign is read from Session.LoadSave() here, while the other share methods use
		// Session.sessionPlayer.
		Application.ExternalEval("shareCollect('"+Localization.instance.currentLanguage+"','"+Session.LoadSave().CurrentCampaign+
		                          "','Artifact','"+artifact.ArtifactKind+"',"+extrasJson+");");
	}
}
