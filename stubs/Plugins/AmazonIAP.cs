// Stand-in for the Amazon in-app purchase plugin (Android): no payment can be made here, so a purchase fails in the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

// The game subscribes to every event below; the stand-in raises only purchaseFailedEvent (and, for tests, purchaseSuccessfulEvent).
#pragma warning disable 0067

public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] items)
	{
		// no catalog here: the request gets no answer
	}

	public static void initiatePurchaseRequest(string sku)
	{
		Host.Post(() => AmazonIAPManager.PurchaseFailed(sku));
	}
}

public static class AmazonIAPManager
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	internal static void PurchaseFailed(string sku)
	{
		Host.Print("Amazon Appstore: purchase of " + sku + " failed (no payment here)");
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(sku + ": not paid");
	}

	// Test-only (the stand-in's own, nothing in the game calls it): raises the success event as the store does after a payment.
	public static void SimulatePaidPurchase(string sku)
	{
		Host.Print("Amazon Appstore: purchase of " + sku + " paid");
		AmazonReceipt receipt = new AmazonReceipt();
		receipt.sku = sku;
		if (purchaseSuccessfulEvent != null)
			purchaseSuccessfulEvent(receipt);
	}
}

public class AmazonItem
{
}

public class AmazonReceipt
{
	public string sku;

	public override string ToString()
	{
		return "receipt for " + sku;
	}
}
