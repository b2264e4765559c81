/*
 * A clock that can be paused and sped up or slowed down. Once a frame (on the first read or in its
 * own Update, whichever comes first) it takes the real time passed since the previous frame,
 * capped like the engine's frame time, and adds it times TimeMultiplier to TotalTime; DeltaTime is
 * that frame's share, 0 while paused. The game's master clock (TimeManager.MasterSource) also sets
 * the engine's time scale, so pausing it stops physics, animations and scaled waits too; other
 * sources, such as the UI's, run on while the master is paused.
 */
using UnityEngine;

public class TimeSource : MonoBehaviour
{
	// set by TimeManager on the master clock
	[HideInInspector] public bool drivesTimeScale;

	float totalTime;
	float deltaTime;
	float timeMultiplier = 1f;
	bool paused;
	float lastRealTime = -1f;
	int lastFrame = -1;

	public float TotalTime
	{
		get { Tick(); return totalTime; }
	}

	public float DeltaTime
	{
		get { Tick(); return deltaTime; }
	}

	public bool IsPaused
	{
		get { return paused; }
	}

	public float TimeMultiplier
	{
		get { return timeMultiplier; }
		set
		{
			Tick();
			timeMultiplier = value;
			ApplyTimeScale();
		}
	}

	public void Pause()
	{
		Tick();
		paused = true;
		ApplyTimeScale();
	}

	public void Resume()
	{
		Tick();
		paused = false;
		ApplyTimeScale();
	}

	void Update()
	{
		Tick();
	}

	void Tick()
	{
		if (lastFrame == Time.frameCount)
		{
			return;
		}
		lastFrame = Time.frameCount;
		float fNow = Time.realtimeSinceStartup;
		float fReal = lastRealTime < 0f ? 0f : Mathf.Min(fNow - lastRealTime, Time.maximumDeltaTime);
		lastRealTime = fNow;
		deltaTime = paused ? 0f : fReal * timeMultiplier;
		totalTime += deltaTime;
	}

	void ApplyTimeScale()
	{
		if (drivesTimeScale)
		{
			Time.timeScale = paused ? 0f : timeMultiplier;
		}
	}
}
