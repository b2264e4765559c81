/* Stand-in for the Chartboost ad bindings: no ad network is reachable, so no interstitial is ever
 * available and nothing is shown. Locking and unlocking only matter to a real network. */
using UnityEngine;

public static class ChartboostBindings
{
	public static void ShowInterstitial()
	{
		Debug.Log("Chartboost: no interstitial available");
	}

	public static void LockInterstitials()
	{
	}

	public static void UnlockInterstitials()
	{
	}
}
