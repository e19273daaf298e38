/*
 * Tracks how many times each configured pack has been bought and sends purchases through either
 * the Android billing plugin or the Amazon store plugin, chosen by DeviceManager.i.amazonAppStore.
 * OnEnable and OnDisable add and remove handlers for both stores' static events. Start initialises
 * Android billing when not on Amazon, then RequestProducts restores saved counts and, on Amazon,
 * asks for item data. A successful purchase from either store finds the pack by identifier,
 * increments and saves its count, optionally messages a callback object, and plays a sound and a
 * voice line; most other store events only log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable lets the packs array be filled in the Inspector, where only the public fields are
/// kept; the private state starts at its defaults each run.
/// </summary>
[System.Serializable]
public class Pack {
	public string productIdentifier;
	bool available;
	int count;
	string title;
	string currencySymbol;
	string currencyCode;
	/// <summary>
	/// Price text returned by FormattedPrice until something assigns it; nothing in this file does.
	/// </summary>
	string formattedPrice = "$1.99";
	/// <summary>
	/// When a purchase of this pack succeeds, purchaseMessage is sent to this object with
	/// SendMessage, but only if the object is set.
	/// </summary>
	public GameObject purchaseCallbackObject;
	public string purchaseMessage;

	/// <summary>
	/// Lowercased on every read, so lookups and save keys use the lowercase form, e.g. "Pack_Coins"
	/// is saved under "PurchasedPack_pack_coins".
	/// </summary>
	public string ProductIdentifier { get { return productIdentifier.ToLower(); } }

	public bool Available { get { return available; } set { available = value; } }

	public int Count { get { return count; } set { count = value; } }

	public string Title { get { return title; } set { title = value; } }

	public string CurrencySymbol { get { return currencySymbol; } set { currencySymbol = value; } }

	public string CurrencyCode { get { return currencyCode; } set { currencyCode = value; } }
	
	public string FormattedPrice { get { return formattedPrice; } set { formattedPrice = value; } }
}

// this script handles making In-App Purchases (IAPs)
public class PackManager : SingletonScript<PackManager> {
	public Pack[] packs;
	public string androidPublicKey = string.Empty;
	/// <summary>
	/// Set to true by billingSupportedEvent whatever result that event reports.
	/// </summary>
	bool requestSuccessful;
	public AudioCrumb purchaseCrumb;

	public bool RequestSuccessful { get { return requestSuccessful; } }

	void OnEnable() {
		// Listens to the billing events of the Android and Amazon stores.
		// These events are needed to keep track of successfull, failed and refunded purchases.
		IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
		IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;

		AmazonIAPManager.itemDataRequestFailedEvent += amazonItemDataRequestFailedEvent;
		AmazonIAPManager.itemDataRequestFinishedEvent += amazonItemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseFailedEvent += amazonPurchaseFailedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent += amazonPurchaseSuccessfulEvent;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent += amazonPurchaseUpdatesRequestFailedEvent;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += amazonPurchaseUpdatesRequestSuccessfulEvent;
		AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
		AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEvent;
	}

	/// <summary>
	/// Mirrors every subscription in OnEnable one for one, so a disabled manager gets no store
	/// callbacks and re-enabling does not stack duplicate handlers.
	/// </summary>
	void OnDisable() {
		// Remove all event handlers
		IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
		IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;

		AmazonIAPManager.itemDataRequestFailedEvent -= amazonItemDataRequestFailedEvent;
		AmazonIAPManager.itemDataRequestFinishedEvent -= amazonItemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseFailedEvent -= amazonPurchaseFailedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent -= amazonPurchaseSuccessfulEvent;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= amazonPurchaseUpdatesRequestFailedEvent;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= amazonPurchaseUpdatesRequestSuccessfulEvent;
		AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
		AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;
	}

	// Use this for initialization
	void Start() {
		// initialize the appropriate platform with our public key (if on Android)
		if(!DeviceManager.i.amazonAppStore)
			IABAndroid.init(androidPublicKey);

		// request the prices and information for our products from the app store
		RequestProducts();
	}

	// This method checks if the local player has bought any purchase packs,
	// and sets their state accordingly
	public void RequestProducts() {

		// A missing key reads as 0, so packs never bought keep their default count of 0 instead of
		// being overwritten.
		for(int i = 0; i < packs.Length; i++) {
			if(PlayerPrefs.GetInt("PurchasedPack_" + packs[i].ProductIdentifier) != 0)
				packs[i].Count = PlayerPrefs.GetInt("PurchasedPack_" + packs[i].ProductIdentifier);
		}

		// The identifiers are only sent on the Amazon path; Android gets nothing from this method.
		string[] productIdentifiers = new string[packs.Length];
		
		for(int i = 0; i < packs.Length; i++) {
			productIdentifiers[i] = packs[i].ProductIdentifier;
		}

		// The answer arrives in amazonItemDataRequestFinishedEvent.
		if(DeviceManager.i.amazonAppStore)
			AmazonIAP.initiateItemDataRequest(productIdentifiers);
	}

	/// <summary>
	/// Returns at once; the result comes later through purchaseSucceededEvent or
	/// amazonPurchaseSuccessfulEvent, which do the counting and saving.
	/// </summary>
	public void PurchasePack(string productIdentifier, int quantity) {
		productIdentifier = productIdentifier.ToLower();
		Debug.Log("Purchasing Pack Named: " + productIdentifier);

		if(!DeviceManager.i.amazonAppStore)
			IABAndroid.purchaseProduct(productIdentifier);
		else
			AmazonIAP.initiatePurchaseRequest(productIdentifier);
	}

	/// <summary>
	/// Linear search against the lowercased ProductIdentifier that returns the first match. With
	/// formatName false the caller's string must already be lowercase, e.g. "Pack_Coins" finds
	/// nothing while "pack_coins" matches. Returns null after logging when nothing matches.
	/// </summary>
	public Pack PackFromIdentifier(string productIdentifier, bool formatName = true) {
		if(formatName)
			productIdentifier = productIdentifier.ToLower();
		
		for(int i = 0; i < packs.Length; i++) {
			if(packs[i].ProductIdentifier == productIdentifier)
				return packs[i];
		}

		Debug.Log("No Pack Named: " + productIdentifier);

		return null;
	}

	
	private void billingSupportedEvent(bool result) {
		Debug.Log("billingSupportedEvent: " + result);
		requestSuccessful = true;
	}

	private void purchaseSucceededEvent(string productId, string developerPayload) {
		Debug.Log("======= purchaseSucceededEvent: " + productId);

		// Passing false matches the store's id exactly as received, without lowercasing it.
		Pack pack = PackFromIdentifier(productId, false);
		
		if(pack != null) {
			// Count is saved right after the increment, so RequestProducts can restore it on the
			// next launch.
			pack.Count++;
			PlayerPrefs.SetInt("PurchasedPack_" + pack.ProductIdentifier, pack.Count);

			if(pack.purchaseCallbackObject)
				pack.purchaseCallbackObject.SendMessage(pack.purchaseMessage);

			purchaseCrumb.Play();
			VOManager.i.Play(VOManager.Type.CloseCall);
		} else
			Debug.Log("No Pack Named: " + productId);

		Debug.Log("Purchased Pack Named: " + productId);

	}

	/// <summary>
	/// Both keys must be present, because a missing Hashtable key yields null and ToString then
	/// throws.
	/// </summary>
	private void purchaseSignatureVerifiedEvent( Hashtable payload ) {
		string signedData = payload["signedData"].ToString();
		string signature = payload["signature"].ToString();
		// The marker written below is what HasBoughtSomething later compares against, so the two
		// values must stay equal; only this Android event writes it.
		Debug.Log("purchaseSignatureVerifiedEvent: " + signedData + " " + signature);

		// remember that the player has bought something
		PlayerPrefsx.SetInt("BoughtSomething", 1200);
	}
	
	private void purchaseCancelledEvent(string productId, string developerPayload) {
		Debug.Log("purchaseCancelledEvent: " + productId);
	}

	private void purchaseRefundedEvent(string productId, string developerPayload) {
		Debug.Log("purchaseRefundedEvent: " + productId);
	}

	private void purchaseFailedEvent(string productId, string developerPayload) {
		Debug.Log("purchaseFailedEvent: " + productId);
	}
	
	private void transactionsRestoredEvent() {
		Debug.Log("transactionsRestoredEvent");
	}

	private void transactionRestoreFailedEvent(string transaction) {
		Debug.Log("transactionRestoreFailedEvent: " + transaction);
	}

	private void amazonItemDataRequestFailedEvent() {
		Debug.Log("itemDataRequestFailedEvent");
	}

	/// <summary>
	/// The results are only logged, so pack availability, title and price are not filled in from
	/// availableItems.
	/// </summary>
	private void amazonItemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems) {
		Debug.Log("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);
	}
	
	private void amazonPurchaseFailedEvent(string reason) {
		Debug.Log("purchaseFailedEvent: " + reason);
	}

	private void amazonPurchaseSuccessfulEvent(AmazonReceipt receipt) {
		Debug.Log("purchaseSuccessfulEvent: " + receipt);
		
		// The sku is matched as received, the same way as on the Android success path.
		Pack pack = PackFromIdentifier(receipt.sku, false);
		
		if(pack != null) {
			pack.Count++;
			PlayerPrefs.SetInt("PurchasedPack_" + pack.ProductIdentifier, pack.Count);
			
			if(pack.purchaseCallbackObject)
				pack.purchaseCallbackObject.SendMessage(pack.purchaseMessage);

			purchaseCrumb.Play();
			VOManager.i.Play(VOManager.Type.CloseCall);
		} else
			Debug.Log("No Pack Named: " + receipt.sku);
		
		Debug.Log("Purchased Pack Named: " + receipt.sku);
	}

	private void amazonPurchaseUpdatesRequestFailedEvent() {
		Debug.Log("purchaseUpdatesRequestFailedEvent");
	}

	/// <summary>
	/// The receipts are only logged, and revoked skus do not lower any pack count.
	/// </summary>
	private void amazonPurchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts) {
		Debug.Log("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count);
		foreach(var receipt in receipts) {
			Debug.Log(receipt);
		}
	}

	private void onSdkAvailableEvent( bool isTestMode ) {
		Debug.Log("onSdkAvailableEvent. isTestMode: " + isTestMode);
	}

	private void onGetUserIdResponseEvent( string userId ) {
		Debug.Log("onGetUserIdResponseEvent: " + userId);
	}

	void OnApplicationQuit() {
		// Called on quit whichever store is in use.
		IABAndroid.stopBillingService();
	}

	/// <summary>
	/// True only when the stored marker equals the value written in purchaseSignatureVerifiedEvent.
	/// </summary>
	public static bool HasBoughtSomething() {
		return PlayerPrefsx.GetInt("BoughtSomething") == 1200;
	}
}
