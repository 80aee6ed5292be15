/*
 * Adapts AbstractWebPlatform to a single web page. ParseParams copies the static string into data
 * before the base parses it, so staticData must be set before that call. GetAuthRequest then sends
 * uid with that data under the literal "oka". Prices come from localisation keys, and each Share
 * method builds a dictionary of localised names, descriptions and levels that Publish turns into
 * page script. Friend invites only log and friend sync does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Odnoklassniki web platform. The page's login parameters come in staticData (base64 JSON);
/// purchases open the page's payment window and the balance only arrives through SyncWealth;
/// shares go to the page's FAPI stream.publish dialog.
/// </summary>
internal class OdnoklassnikiRu : AbstractWebPlatform
{
	/// <summary>
	/// Static and read again on every ParseParams call; it stays empty until something sets it.
	/// </summary>
	public static string staticData = String.Empty;

	public override void ParseParams(string userid = "")
	{
		// data is assigned first so base.ParseParams sees it.
		data = staticData;
		base.ParseParams(userid);
	}

	public override AuthRequest GetAuthRequest()
	{
		// uid and data come from the earlier ParseParams call.
		return new AuthRequestWithData(uid, "oka", data);
	}

	public override string GetItemPrice(ItemType type)
	{
		// Example: purchase_30_rubies looks up the key oka_purchase_30_rubies.
		return Localization.Localize("oka_" + type);
	}

	public override string GetPartnerCurrencyIcon()
	{
		return "odnoklassniki";
	}

	public override bool CanShare()
	{
		return true;
	}

	public override string GetPartnerName()
	{
		return "ODNOKLASSNIKI_RU";
	}

	public override void InviteFriends()
	{
		// This only logs; no invite dialog opens.
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override void Purchase(ItemType type)
	{
		// Leaving full screen lets the page's payment window show above the game.
		Screen.fullScreen = false;
		// The enum name is a plain identifier, so it needs no escaping inside the quoted script
		// string.
		Application.ExternalEval("OpenPaymentOk('" + type + "')");
	}

	/// <summary>
	/// Friend data is ignored on this platform.
	/// </summary>
	public override void SyncFriends(string data)
	{
	}

	public override void ShareLevelUp(int level)
	{
		// A level-up has no item, so it is shared with KindKind.None.
		Publish("levelUp", KindKind.None, new Dictionary<string, string> { { "level", level.ToString() } });
	}

	public override void ShareUnlock(MonsterKind kind)
	{
		// Monster descriptions use the key suffix Descr; spells use _Desc and buildings use
		// DescriptionSmall.
		Publish("unlock", KindKind.Monster, new Dictionary<string, string> {
			{ "unitName", Localization.Localize(kind.ToString()) }, { "unitDescr", Localization.Localize(kind + "Descr") } });
	}

	public override void ShareUpgrade(MonsterKind kind, int level)
	{
		Publish("upgrade", KindKind.Monster, new Dictionary<string, string> {
			{ "unitName", Localization.Localize(kind.ToString()) }, { "unitDescr", Localization.Localize(kind + "Descr") },
			{ "unitLevel", level.ToString() } });
	}

	public override void ShareUnlock(SpellKind kind)
	{
		Publish("unlock", KindKind.Spell, new Dictionary<string, string> {
			{ "spellName", Localization.Localize(kind.ToString()) }, { "spellDescr", Localization.Localize(kind + "_Desc") } });
	}

	public override void ShareUpgrade(SpellKind kind, int level)
	{
		Publish("upgrade", KindKind.Spell, new Dictionary<string, string> {
			{ "spellName", Localization.Localize(kind.ToString()) }, { "spellDescr", Localization.Localize(kind + "_Desc") },
			{ "spellLevel", level.ToString() } });
	}

	public override void ShareUnlock(BuildingKind kind)
	{
		Publish("unlock", KindKind.Building, new Dictionary<string, string> {
			{ "buildingName", Localization.Localize(kind.ToString()) }, { "buildingDescr", Localization.Localize(kind + "DescriptionSmall") } });
	}

	public override void ShareUpgrade(BuildingKind kind, int level)
	{
		Publish("upgrade", KindKind.Building, new Dictionary<string, string> {
			{ "buildingName", Localization.Localize(kind.ToString()) }, { "buildingDescr", Localization.Localize(kind + "DescriptionSmall") },
			{ "buildingLevel", level.ToString() } });
	}

	public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel)
	{
		// The level named is the next unlocked one, or an endless level, as Session reports it.
		string nextLevel = Session.DetectNextUnlockedOrEndlessLevel().Name;
		Publish("win", KindKind.None, new Dictionary<string, string> {
			{ "nextLevelName", Localization.Localize(nextLevel + "Name") }, { "nextLevelDescr", Localization.Localize(nextLevel + "Descr") },
			{ "levelNumber", Session.CurrentLevel.Index.ToString() }, { "difficultyLevel", Localization.Localize(difficultyLevel.ToString()) },
			{ "starCount", Utils.Multiply("*", starsCount) } });
	}

	public override void ShareCollectArtifact(Artifact artifact)
	{
		Publish("collect", KindKind.Artifact, new Dictionary<string, string> {
			{ "artifactName", Localization.Localize(artifact.ArtifactKind.ToString()) },
			{ "artifactDescr", Localization.Localize(artifact.ArtifactKind + "Descr") }, { "artifactLevel", artifact.Level.ToString() } });
	}

	/// <summary>
	/// Leaves full screen so the page's dialog is visible; the message is escaped for the
	/// single-quoted script string, backslashes first.
	/// </summary>
	private void Publish(string action, KindKind kind, Dictionary<string, string> values)
	{
		Screen.fullScreen = false;
		// A null share text becomes empty, so the Replace calls below have a string to work on.
		string message = Session.IntegrationService.GetShareText(action, kind, Session.sessionPlayer.CurrentCampaign, values) ?? string.Empty;
		// Backslashes are doubled before quotes are escaped; the reverse order would double the
		// backslash added before each quote. Example: it's becomes it\'s.
		Application.ExternalEval("FAPI.UI.showConfirmation('stream.publish','" + message.Replace("\\", "\\\\").Replace("'", "\\'") + "');");
	}
}
