/*
 * ParseParams reads the platform's login parameters, GetAuthRequest builds the sign-in payload,
 * and RequestAuthCoroutine returns an IEnumerator that sends it as a Unity coroutine. Init hands
 * over the purchase and integration callbacks that later results reach. Other members report
 * prices, the currency icon and friend and share support, and post wealth changes and achievements
 * to the platform.
 */
using System.Collections;

/// <summary>
/// A platform's payment, sign-in and share service, as IntegrationService uses it.
/// </summary>
public interface IPaymentService
{
	void ParseParams(string userid = "");
	void Init(IPurchaseCallback purchaseCallback, IntegrationCallback callback, string userid);
	void SetCallback(IntegrationCallback callback);
	AuthRequest GetAuthRequest();
	IEnumerator RequestAuthCoroutine(AuthRequest request);
	string GetClientId();
	string GetPartnerName();
	string GetPartnerCurrencyIcon();
	string GetItemPrice(ItemType type);
	bool IsFriendsSupported();
	bool CanShare();
	void InviteFriends();
	void Purchase(ItemType type);
	void OnFirstRun();
	void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType);
	void ShareLevelUp(int level);
	void ShareUnlock(MonsterKind kind);
	void ShareUpgrade(MonsterKind kind, int level);
	void ShareUnlock(SpellKind kind);
	void ShareUpgrade(SpellKind kind, int level);
	void ShareUnlock(BuildingKind kind);
	void ShareUpgrade(BuildingKind kind, int level);
	void ShareWin(int starsCount, DifficultyLevel difficultyLevel);
	void ShareCollectArtifact(Artifact artifact);
}
