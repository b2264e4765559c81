/* Stand-in for the game's wrapper around the AppsFlyer attribution SDK, which is not here: a
 * session start is written to the log instead of being reported. */
using UnityEngine;

public class BeastQuest_AppsFlyerManager : MonoBehaviour
{
	public static BeastQuest_AppsFlyerManager Instance = null;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void OnSessionBegin()
	{
		Debug.Log("Attribution event: session begin");
	}
}
