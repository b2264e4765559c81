/* Stand-in for the game's wrapper around the store-rating prompt: there is no app store here, so
 * opening the map page never asks the player for a rating. */
using UnityEngine;

public class BeastQuest_RateItManager : MonoBehaviour
{
	public static BeastQuest_RateItManager Instance = null;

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

	public void OnMapPageOpened()
	{
	}
}
