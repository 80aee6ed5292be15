// Stand-in for Soomla unity3d-store 1.x (com.soomla.unity): a billing stand-in that answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.soomla.unity
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
		NonConsumableItem[] GetNonConsumableItems();
	}

	public static class Events
	{
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<PurchasableVirtualItem> OnMarketPurchase;
	}

	public static class StoreController
	{
		internal static IStoreAssets Assets;

		public static void Initialize(IStoreAssets assets)
		{
			Assets = assets;
		}

		public static void StoreOpening() { }

		public static void StoreClosing() { }
	}

	public static class StoreInventory
	{
		private static readonly HashSet<string> Owned = new HashSet<string>();
		private static readonly Dictionary<string, int> Balances = new Dictionary<string, int>();

		// No market here: the purchase window closes unpaid and nothing is credited.
		public static void BuyItem(string itemId)
		{
			Debug.Log("Store: " + itemId + " purchase window closed unpaid");
		}

		public static bool NonConsumableItemExists(string itemId)
		{
			return Owned.Contains(itemId);
		}

		// For tests only: raises the events the store raises after a paid purchase. Nothing in src/ or host/ may call it.
		public static void TestMarkPurchased(string itemId)
		{
			IStoreAssets assets = StoreController.Assets;
			PurchasableVirtualItem item = assets.GetCurrencyPacks().Cast<PurchasableVirtualItem>()
				.Concat(assets.GetNonConsumableItems()).First(i => i.ItemId == itemId);
			if (item is NonConsumableItem)
				Owned.Add(itemId);
			if (Events.OnMarketPurchase != null)
				Events.OnMarketPurchase(item);
			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if (pack == null)
				return;
			int balance;
			Balances.TryGetValue(pack.CurrencyItemId, out balance);
			Balances[pack.CurrencyItemId] = balance += pack.CurrencyAmount;
			if (Events.OnCurrencyBalanceChanged != null)
				Events.OnCurrencyBalanceChanged(assets.GetCurrencies().First(c => c.ItemId == pack.CurrencyItemId), balance, pack.CurrencyAmount);
		}
	}
}
