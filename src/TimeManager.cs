/*
 * The game clock. MasterSource is the TimeSource the whole game runs on; TimeManager.time and
 * TimeManager.deltaTime read it, so they always agree with MasterSource.TotalTime and DeltaTime
 * (DeltaTime is 0 while the game is paused). There is one TimeManager for the whole run: the first
 * one found or, when none exists, one made on its own object; it survives level loads, so the
 * clock never goes back.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	static TimeManager instance;

	public TimeSource MasterSource;

	public static TimeManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TimeManager)) as TimeManager;
				if (instance == null)
				{
					instance = new GameObject("TimeManager").AddComponent<TimeManager>();
				}
			}
			return instance;
		}
	}

	public static float time
	{
		get { return Instance.MasterSource.TotalTime; }
	}

	public static float deltaTime
	{
		get { return Instance.MasterSource.DeltaTime; }
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		if (MasterSource == null)
		{
			MasterSource = gameObject.AddComponent<TimeSource>();
		}
		MasterSource.drivesTimeScale = true;
	}
}
