// Stand-in for the Soomla store plugin (Soomla, Soomla.Store): the item types, events and a billing market that
// answers unpaid; not the plugin. Only tests call SoomlaStore.SetMarketAnswersPaid; Host.Reset() sets it back to unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla
{
	public abstract class SoomlaEntity
	{
		protected string ID;
		protected SoomlaEntity(string name, string description, string id) { ID = id; }
	}
}

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem : SoomlaEntity
	{
		protected VirtualItem(string name, string description, string itemId) : base(name, description, itemId) { }
		public string ItemId => ID;
	}

	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		/// <summary>
		/// The product id and price are dropped here, and BuyItem matches items by item id alone,
		/// whereas the Soomla plugin passes the product id to the market.
		/// </summary>
		public PurchaseWithMarket(string productId, double price) { }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory { }

	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string itemId) : base("Virtual item not found: " + itemId) { }
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<int> OnUnexpectedStoreError;
	}

	public static class SoomlaStore
	{
		internal static IStoreAssets assets;
		internal static bool paid;
		internal static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
		// Host side: whether the billing service is running.
		public static bool IabServiceStarted { get; private set; }
		public static void Initialize(IStoreAssets storeAssets) { assets = storeAssets; }
		public static void StartIabServiceInBg() { IabServiceStarted = true; }
		public static void StopIabServiceInBg() { IabServiceStarted = false; }
		// Tests only: makes the market answer purchases as paid.
		public static void SetMarketAnswersPaid(bool answersPaid) { paid = answersPaid; }
		internal static void Reset()
		{
			assets = null; paid = IabServiceStarted = false; balances.Clear();
			StoreEvents.OnMarketPurchaseStarted = null; StoreEvents.OnMarketPurchase = null;
			StoreEvents.OnMarketPurchaseCancelled = null; StoreEvents.OnUnexpectedStoreError = null;
		}
	}

	public static class StoreInventory
	{
		/// <summary>
		/// Unlike the Soomla plugin, whose market answers later through the platform's billing
		/// flow, this stub raises the started event and then the cancelled or purchased event
		/// synchronously inside BuyItem.
		/// </summary>
		public static void BuyItem(string itemId)
		{
			var a = SoomlaStore.assets;
			var item = a == null ? null : a.GetCurrencyPacks().Cast<PurchasableVirtualItem>().Concat(a.GetGoods()).FirstOrDefault(i => i.ItemId == itemId);
			if (item == null) throw new VirtualItemNotFoundException(itemId);
			StoreEvents.OnMarketPurchaseStarted?.Invoke(item);
			if (!SoomlaStore.paid) { StoreEvents.OnMarketPurchaseCancelled?.Invoke(item); return; }
			var pack = item as VirtualCurrencyPack;
			string id = pack != null ? pack.CurrencyItemId : itemId;
			SoomlaStore.balances[id] = GetItemBalance(id) + (pack != null ? pack.CurrencyAmount : 1);
			StoreEvents.OnMarketPurchase?.Invoke(item, "", new Dictionary<string, string>());
		}
		public static int GetItemBalance(string itemId) => SoomlaStore.balances.TryGetValue(itemId, out var b) ? b : 0;
	}
}
