// Stand-in for the Google in-app billing plugin (Android): no payment can be made here, so a purchase fails in the next frame.
using System;
using System.Collections;
using UnityEngine;

// The game subscribes to every event below; the stand-in raises only purchaseFailedEvent (and, for tests, purchaseSucceededEvent).
#pragma warning disable 0067

public static class IABAndroid
{
	public static void init(string publicKey)
	{
	}

	public static void purchaseProduct(string productId)
	{
		Host.Post(() => IABAndroidManager.PurchaseFailed(productId));
	}

	public static void stopBillingService()
	{
	}
}

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<Hashtable> purchaseSignatureVerifiedEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> purchaseRefundedEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	internal static void PurchaseFailed(string productId)
	{
		Host.Print("Google Play: purchase of " + productId + " failed (no payment here)");
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(productId, string.Empty);
	}

	// Test-only (the stand-in's own, nothing in the game calls it): raises the success event as the store does after a payment.
	public static void SimulatePaidPurchase(string productId)
	{
		Host.Print("Google Play: purchase of " + productId + " paid");
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(productId, string.Empty);
	}
}
