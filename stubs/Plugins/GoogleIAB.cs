// Stands in for Prime31's GoogleIAB (Android in-app billing): it answers unpaid; only a test's own setPaidForTest call makes a product count as paid.
using System;
using System.Collections.Generic;

public class GoogleIAB
{
	static readonly List<string> paid = new List<string>();

	// Answers of the billing service: a purchased product id, a failure message, the owned product ids.
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<List<string>> queryInventorySucceededEvent;

	// For tests only: the given product ids count as paid from now on (none: back to unpaid).
	public static void setPaidForTest(params string[] productIds)
	{
		paid.Clear();
		paid.AddRange(productIds);
	}

	public static void init(string publicKey) { }

	// Reports which of the asked products are owned: none, unless a test marked them paid.
	public static void queryInventory(string[] skus)
	{
		List<string> owned = new List<string>();
		foreach (string sku in skus) if (paid.Contains(sku)) owned.Add(sku);
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(owned);
	}

	// No payment is made here, so the purchase fails unless a test marked the product paid.
	public static void purchaseProduct(string sku)
	{
		if (paid.Contains(sku)) {
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(sku);
		} else if (purchaseFailedEvent != null) {
			purchaseFailedEvent("Purchase not paid: " + sku);
		}
	}
}
