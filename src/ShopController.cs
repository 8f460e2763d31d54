/*
 * Keeps a UI text showing GameMaster.UserCoin and shows a loading panel while a store purchase
 * runs. Start fills the text and hooks four static store events, and OnDestroy unhooks the same
 * four, so a destroyed shop gets no later calls. A started purchase shows the panel, and a
 * completed, cancelled or failed one hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Soomla.Store;

public class ShopController : MonoBehaviour {
	public Text txtUserCoin;
	public RectTransform LoadingPurchase;

	void Start () {
		UpdateUserCoin();
		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
	}

	void OnDestroy () {
		StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
	}

	public void UpdateUserCoin () {
		txtUserCoin.text = GameMaster.UserCoin.ToString();
	}

	public void CloseLoadingPurchase () {
		LoadingPurchase.gameObject.SetActive(false);
	}

	void OnMarketPurchaseStarted (PurchasableVirtualItem pvi) {
		LoadingPurchase.gameObject.SetActive(true);
	}

	void OnMarketPurchase (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		// Only coin packs are sold for money; their coins go to the user at once.
		VirtualCurrencyPack pack = pvi as VirtualCurrencyPack;
		if (pack != null){
			GameMaster.UserCoin += pack.CurrencyAmount;
			UpdateUserCoin();
		}
		// Runs whether or not the item was a coin pack, so the panel closes after every completed
		// purchase.
		CloseLoadingPurchase();
	}

	void OnMarketPurchaseCancelled (PurchasableVirtualItem pvi) {
		CloseLoadingPurchase();
	}

	void OnUnexpectedStoreError (int errorCode) {
		CloseLoadingPurchase();
	}
}
