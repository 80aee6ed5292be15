/*
 * Connects the standalone payment service to the Soomla store. Init authenticates with the device
 * ID, hands the asset catalogue below to StoreController, subscribes to currency-balance and
 * market-purchase events, and then opens the store. A purchase starts with StoreInventory.BuyItem
 * using the ItemType name as the store ID. The result comes back only through those events, which
 * report it to purchaseCallback and save state. The second class is that catalogue: one ruby
 * currency, ten ruby packs and one non-consumable premium account, each keyed by an ItemType name
 * so IDs convert back and forth with ToString and Enum.Parse.
 */
using System;
using UnityEngine;
using com.soomla.unity;

public class SoomlaPurchaseService : StandalonePaymentService
{
	public override AuthRequest GetAuthRequest() {
		// The identity is the device ID, not a user ID, paired with the fixed "dua" tag;
		// GetClientId returns the same device ID.
		return new AuthRequest(GlobalSetup.DeviceID, "dua");
	}
	public override void Auth (string userID)
	{
		// The userID argument is not used; the request always comes from GetAuthRequest and runs
		// as a coroutine on this component.
		StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
	}
	public override void InviteFriends ()
	{
		// Nothing is sent anywhere; IsFriendsSupported reports false for this platform.
		Debug.Log("Inviting friends:"+GetPartnerName());
	}

	public override bool IsFriendsSupported ()
	{
		return false;
	}

	public override void ParseParams(string userid = "") {

	}	

	//Пользовательские реализации socials
	public override void ShareCollectArtifact(Artifact artifact) {
		throw new NotImplementedException();
	}
	
	public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel) {
		throw new NotImplementedException();
	}
	
	public override void ShareUpgrade(BuildingKind kind,int level) {
		throw new NotImplementedException();
	}

	public override void ShareUnlock(BuildingKind kind) {
		throw new NotImplementedException();
	}

	public override void ShareUpgrade(MonsterKind kind,int level) {
		throw new NotImplementedException();
	}
	
	public override void ShareUnlock(MonsterKind kind) {
		throw new NotImplementedException();
	}
	
	public override void ShareUpgrade(SpellKind kind,int level) {
		throw new NotImplementedException();
	}
	
	public override void ShareUnlock(SpellKind kind) {
		throw new NotImplementedException();
	}
	
	public override void ShareLevelUp(int level) {
		throw new NotImplementedException();
	}

	public override string GetPartnerCurrencyIcon() {
		return String.Empty;
	}
	
	public override bool CanShare() {
		return false;
	}

	public override string GetPartnerName() {
		return "DUA";
	}

	public override void OverwriteUserId(string userid) {
	}


	/// <summary>
	/// base.Init runs first, so the callbacks are set and offline lives are credited before any
	/// store event can reach the handlers below. The handlers are attached before StoreOpening is
	/// called.
	/// </summary>
	public override void Init (IPurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
	{
		base.Init (anPurchaseCallback, aCallback, userid);
		Auth(userid);
		StoreController.Initialize(new SteamDefenseStoreAssetsImplementation());
		Events.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
		Events.OnMarketPurchase += OnPurchased;
		
		StoreController.StoreOpening();

	}

	/// <summary>
	/// Only ruby balance changes are forwarded. For example, buying the 250 pack at a balance of
	/// 100 arrives here as balance 350 and amountAdded 250, and both values are passed on unchanged
	/// before the state is saved.
	/// </summary>
	public void OnCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
		Debug.Log ("Currency balance changed, added "+amountAdded+" now is "+balance);
		if (virtualCurrency.ItemId == SteamDefenseStoreAssetsImplementation.RubiesCurrencyId) {
			purchaseCallback.PurchaseMade(ItemType.purchase_rubies,balance,amountAdded);
			Session.IntegrationService.SaveCurrentState(String.Empty);
		}
	}

	/// <summary>
	/// Only the premium account is reported here, because ruby packs already reach the game through
	/// OnCurrencyBalanceChanged. The store item ID is the ItemType name, so Enum.Parse maps it
	/// back, and the purchase is reported as amount 0 with delta 1.
	/// </summary>
	public void OnPurchased(PurchasableVirtualItem item) {
		Debug.Log ("Something were purchased: "+item.ItemId+" name: "+item.Name);
		if (item.ItemId == SteamDefenseStoreAssetsImplementation.PremiumAccount.ItemId) {
			purchaseCallback.PurchaseMade(((ItemType) Enum.Parse(typeof(ItemType),item.ItemId)),0,1);
			Session.IntegrationService.SaveCurrentState(String.Empty);
		}
	}

	public override void Purchase (ItemType type)
	{
		// Store IDs are ItemType names, so ToString gives the ID to buy; the outcome arrives later
		// through the event handlers.
		StoreInventory.BuyItem(type.ToString());
	}

	/// <summary>
	/// Unity calls this when the component is disabled or destroyed; it closes the store that Init
	/// opened.
	/// </summary>
	void OnDisable() {
		StoreController.StoreClosing();
	}

	public override void OnFirstRun ()
	{
		// On a first run, an owned non-consumable premium account recorded by the store is turned
		// back into the premium enchant.
		if (StoreInventory.NonConsumableItemExists(ItemType.premium_account.ToString())) {
			Session.IntegrationService.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
		}
	}

	public override void SyncFriends (string data)
	{

	}

	public override string GetClientId ()
	{
		return GlobalSetup.DeviceID;
	}

	public override void OnAuthorized ()
	{

	}
}

/// <summary>
/// Catalogue passed to StoreController.Initialize. Every ID here is an ItemType name, which
/// Purchase, OnPurchased and OnFirstRun rely on.
/// </summary>
public class SteamDefenseStoreAssetsImplementation : IStoreAssets
{

	/// <summary>
	/// The Rubies currency and every pack share this ID; OnCurrencyBalanceChanged compares against
	/// it.
	/// </summary>
	public const string RubiesCurrencyId = "currency_rubies";

	public int GetVersion() {
		// The catalogue version follows the network protocol version.
		return GlobalSetup.NetworkProtocolVersion;
	}

	public VirtualCurrency[] GetCurrencies() {
		return virtualCurrencies;
	}
	
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		// Every pack listed here credits RubiesCurrencyId.
		return new VirtualCurrencyPack[] {
			Purchase100Rubies,
			Purchase250Rubies,
			Purchase750Rubies,
			Purchase2000Rubies,
			Purchase30Rubies,
			Purchase55Rubies,
			Purchase120Rubies,
			Purchase260Rubies,
			Purchase700Rubies,
			Purchase1500Rubies
		};
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}
	
	public NonConsumableItem[] GetNonConsumableItems()
	{
		return new NonConsumableItem[]{PremiumAccount};
	}

	/// <summary>
	/// Its ID is ItemType.premium_account's name, priced at 2.99 as a non-consumable market item.
	/// </summary>
	public static NonConsumableItem PremiumAccount = new NonConsumableItem(
		"Full Version","Upgrade to full version of the game",ItemType.premium_account.ToString(),new PurchaseWithMarket(
		new MarketItem(ItemType.premium_account.ToString(), MarketItem.Consumable.NONCONSUMABLE, 2.99f)));
	
	public static VirtualCurrency Rubies = new VirtualCurrency (
		"Rubies",                               // name
		"Magic rubies of exceptional quality",   // description
		RubiesCurrencyId                            // item id
		);

	/// <summary>
	/// Static initializers run in textual order, so Rubies is declared above and is already set
	/// when this array is built.
	/// </summary>
	public static VirtualCurrency[] virtualCurrencies = new VirtualCurrency[] {
		Rubies
	};

	/// <summary>
	/// Arguments are name, description, item ID, amount credited, target currency and market price.
	/// The amounts must match GetRubyCountFromType in StandalonePaymentService; for example,
	/// purchase_100_rubies is 100 in both places.
	/// </summary>
	public static VirtualCurrencyPack Purchase100Rubies = new VirtualCurrencyPack(
		"100 Rubies",
		"Purchase of 100 Rubies",
		ItemType.purchase_100_rubies.ToString(),
		100,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_100_rubies.ToString(), 0.97)
	);

	public static VirtualCurrencyPack Purchase250Rubies = new VirtualCurrencyPack(
		"250 Rubies",
		"Purchase of 250 Rubies",
		ItemType.purchase_250_rubies.ToString(),
		250,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_250_rubies.ToString(), 1.97)
		);

	public static VirtualCurrencyPack Purchase750Rubies = new VirtualCurrencyPack(
		"750 Rubies",
		"Purchase of 750 Rubies",
		ItemType.purchase_750_rubies.ToString(),
		750,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_750_rubies.ToString(), 3.97)
		);

	public static VirtualCurrencyPack Purchase2000Rubies = new VirtualCurrencyPack(
		"2000 Rubies",
		"Purchase of 2000 Rubies",
		ItemType.purchase_2000_rubies.ToString(),
		2000,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_2000_rubies.ToString(), 9.97)
		);

	public static VirtualCurrencyPack Purchase30Rubies = new VirtualCurrencyPack(
		"30 Rubies",
		"Purchase of 30 Rubies",
		ItemType.purchase_30_rubies.ToString(),
		30,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_30_rubies.ToString(), 0.27)
		);

	public static VirtualCurrencyPack Purchase55Rubies = new VirtualCurrencyPack(
		"55 Rubies",
		"Purchase of 55 Rubies",
		ItemType.purchase_55_rubies.ToString(),
		55,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_55_rubies.ToString(), 0.47)
		);

	public static VirtualCurrencyPack Purchase120Rubies = new VirtualCurrencyPack(
		"120 Rubies",
		"Purchase of 120 Rubies",
		ItemType.purchase_120_rubies.ToString(),
		120,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_120_rubies.ToString(), 0.97)
		);

	public static VirtualCurrencyPack Purchase260Rubies = new VirtualCurrencyPack(
		"260 Rubies",
		"Purchase of 260 Rubies",
		ItemType.purchase_260_rubies.ToString(),
		260,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_260_rubies.ToString(), 1.97)
		);

	public static VirtualCurrencyPack Purchase700Rubies = new VirtualCurrencyPack(
		"700 Rubies",
		"Purchase of 700 Rubies",
		ItemType.purchase_700_rubies.ToString(),
		700,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_700_rubies.ToString(), 3.97)
		);

	public static VirtualCurrencyPack Purchase1500Rubies = new VirtualCurrencyPack(
		"1500 Rubies",
		"Purchase of 1500 Rubies",
		ItemType.purchase_1500_rubies.ToString(),
		1500,
		RubiesCurrencyId,
		new PurchaseWithMarket(ItemType.purchase_1500_rubies.ToString(), 7.97)
		);
}
