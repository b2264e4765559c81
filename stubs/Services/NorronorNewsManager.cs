/* Stand-in for the publisher's news feed: there is no portal to fetch news from, so there are no
 * news items, none unread, and showing the news opens nothing. */
using UnityEngine;

public class NorronorNewsManager : MonoBehaviour
{
	public static NorronorNewsManager Instance = null;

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

	public int TotalNews
	{
		get { return 0; }
	}

	public int UnreadNews
	{
		get { return 0; }
	}

	public void ShowNews()
	{
		Debug.Log("News: no news available");
	}
}
