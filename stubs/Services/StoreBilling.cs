/* Stand-in for the platform store's billing service: no store is reachable, so every purchase
 * comes back unpaid and a restore finds no earlier purchases. */
using System;
using UnityEngine;

public static class StoreBilling
{
	public static void Purchase(string strProductId, Action<bool> onFinished)
	{
		Debug.Log("Billing: no store available, " + strProductId + " not paid");
		onFinished(false);
	}

	public static string[] RestorePurchases()
	{
		Debug.Log("Billing: no store available, nothing to restore");
		return new string[0];
	}
}
