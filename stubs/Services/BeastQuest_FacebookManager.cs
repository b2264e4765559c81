/* Stand-in for the game's wrapper around the Facebook SDK, which is not here: the player is never
 * logged in, a login attempt fails and a feed post reports failure. */
using System;
using UnityEngine;

public class BeastQuest_FacebookManager : MonoBehaviour
{
	public static BeastQuest_FacebookManager Instance = null;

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

	public bool IsLoggedIn
	{
		get { return false; }
	}

	public void LogIn(Action onSuccess, Action onFail, Action onCancel)
	{
		Debug.Log("Facebook: not available, login failed");
		if (onFail != null)
		{
			onFail();
		}
	}

	public void Feed(string strMessage, Action<bool> onDone)
	{
		Debug.Log("Facebook: not logged in, feed post failed");
		if (onDone != null)
		{
			onDone(false);
		}
	}
}
