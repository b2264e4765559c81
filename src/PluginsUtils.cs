/* Stand-in for the native plugin bridge (app version, device log, store and company pages): the
 * version is the game's own build number, the log goes to the engine log, and the pages, which
 * have no browser to open here, are only logged.
 */
using UnityEngine;

public class PluginsUtils
{
	public static string GetVersionString()
	{
		return UIStartPage.VERSION;
	}

	public static void ConsoleLog(string strMessage)
	{
		Debug.Log(strMessage);
	}

	public static void ShowMoreGames()
	{
		Debug.Log("PluginsUtils: more games page requested");
	}

	public static void ShowCorporateInfo()
	{
		Debug.Log("PluginsUtils: company info page requested");
	}
}
