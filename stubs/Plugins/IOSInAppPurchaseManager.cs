// Stand-in for the iOS in-app purchase plugin (billing): no store is reached here, so it answers
// unpaid. It raises no purchase or restore by itself; only a transaction reported through
// ReportTransaction (a test's own call, standing for the store) reaches the listeners.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class ISN_Error
{
	public int code;
	public string description;
}

public class ISN_Result
{
	public bool IsSucceeded;
	public ISN_Error error;
}

public class IOSStoreKitResponse
{
	public string productIdentifier;
	public InAppPurchaseState state;
	public ISN_Error error;
}

public class IOSInAppPurchaseManager : SAC_Singleton<IOSInAppPurchaseManager>
{
	public event Action<ISN_Result> OnStoreKitInitComplete;
	public event Action<IOSStoreKitResponse> OnTransactionComplete;

	// The products the store has answered with: none, as no store is reached.
	public List<string> products = new List<string>();
	List<string> productIds = new List<string>();

	public void addProductId(string productId) {
		if (!productIds.Contains(productId)) productIds.Add(productId);
	}

	public void ReportTransaction(IOSStoreKitResponse response) {
		if (OnTransactionComplete != null) OnTransactionComplete(response);
	}
}
