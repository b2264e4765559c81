/* Stand-in for Prime31's P31Prefs (the iCloud key-value store, old global-namespace version): there
 * is no iCloud here, so a value handed to it is not stored anywhere. */
using UnityEngine;

public static class P31Prefs
{
	public static void setString(string key, string value)
	{
		Debug.Log("P31Prefs: no iCloud store, '" + key + "' not saved");
	}
}
