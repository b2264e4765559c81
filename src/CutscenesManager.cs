/*
 * Plays cutscenes, one at a time, on the GameManagers object. OnPlayCutscene switches the gameplay
 * to Cutscene (unless the cutscene is fake), points the cutscene camera at the cutscene and starts
 * it; Update advances it and finishes it when its length is reached. Finishing (also by a skip or
 * an unlock) gives back the interrupted gameplay when the cutscene names no next one, tells
 * GameManager with OnCutSceneEnded and opens the fight boost popup for a cutscene
 * with boosters. EndCutscene stops the current one without any of that, for callers that take over
 * the flow themselves.
 */
using System;
using UnityEngine;

public class CutscenesManager : MonoBehaviour
{
	public enum CutsceneSoundSubject { ambient, beast, player }

	[Serializable]
	public class CutsceneSoundData
	{
		public CutsceneSoundSubject subject;
		public string clipName;
		public float volume = 1f;
		public float pan;
		/// <summary>
		/// Seconds into the cutscene when the sound plays.
		/// </summary>
		public float time;
	}

	private static CutscenesManager instance;

	protected Cutscene currentCutscene;
	protected Cutscene lastCutscene;
	protected float startTime = -1;
	protected GameplaysManager.GameplayTypes gameplayBefore = GameplaysManager.GameplayTypes.None;

	/// <summary>
	/// Found on the object tagged GameManagers when Awake has not run yet.
	/// </summary>
	public static CutscenesManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = GameObject.FindGameObjectWithTag("GameManagers");
				if (go != null)
				{
					instance = go.GetComponent<CutscenesManager>();
				}
			}
			return instance;
		}
	}

	public bool InCutscene()
	{
		return currentCutscene != null;
	}

	protected CutsceneCamera FindCutsceneCamera()
	{
		GameObject cameraGO = GameObject.FindGameObjectWithTag("MainCamera");
		if (cameraGO == null)
		{
			return null;
		}
		return cameraGO.GetComponent<CutsceneCamera>();
	}

	/// <summary>
	/// Starts the cutscene; one already playing is dropped without its end message. A null cutscene
	/// is ignored.
	/// </summary>
	void OnPlayCutscene(Cutscene cutscene)
	{
		if (cutscene == null)
		{
			return;
		}
		if (currentCutscene != null)
		{
			StopCurrent();
		}
		currentCutscene = cutscene;
		startTime = TimeManager.Instance.MasterSource.TotalTime;

		GameplaysManager gameplaysManager = GameplaysManager.Instance;
		gameplaysManager.IsFakeCutscene = cutscene.isFakeCutscene;
		if (!cutscene.isFakeCutscene)
		{
			if (gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.Cutscene)
			{
				gameplayBefore = gameplaysManager.currentGameplayType;
			}
			gameplaysManager.OnChangeGameplay(GameplaysManager.GameplayTypes.Cutscene);
		}

		CutsceneCamera cutsceneCamera = FindCutsceneCamera();
		if (cutsceneCamera != null && cutscene.cameraTr != null)
		{
			cutsceneCamera.target = cutscene.cameraTr;
			cutsceneCamera.enabled = true;
		}

		cutscene.Begin();
		cutscene.UpdateCutscene(0f);
	}

	public void PlayCutscene(string cutsceneName)
	{
		GameObject go = GameObject.Find(cutsceneName);
		if (go == null)
		{
			Debug.LogWarning("cutscene not found " + cutsceneName);
			return;
		}
		OnPlayCutscene(go.GetComponent<Cutscene>());
	}

	public void RepeatCutscene()
	{
		Cutscene cutscene = currentCutscene != null ? currentCutscene : lastCutscene;
		OnPlayCutscene(cutscene);
	}

	void OnSkipCutscene()
	{
		if (currentCutscene != null && currentCutscene.canSkip)
		{
			FinishCutscene();
		}
	}

	/// <summary>
	/// Lets the waiting cutscene go on to its end now, as an event of its dialog asks.
	/// </summary>
	public void OnUnlockCutscene()
	{
		if (currentCutscene != null)
		{
			FinishCutscene();
		}
	}

	/// <summary>
	/// Stops the current cutscene without the end message; the caller sets the gameplay.
	/// </summary>
	public void EndCutscene()
	{
		if (currentCutscene != null)
		{
			StopCurrent();
		}
	}

	protected void StopCurrent()
	{
		Cutscene cutscene = currentCutscene;
		currentCutscene = null;
		lastCutscene = cutscene;
		startTime = -1;
		cutscene.End();
		GameplaysManager.Instance.IsFakeCutscene = false;
		CutsceneCamera cutsceneCamera = FindCutsceneCamera();
		if (cutsceneCamera != null && cutsceneCamera.target == cutscene.cameraTr)
		{
			cutsceneCamera.target = null;
		}
	}

	protected void FinishCutscene()
	{
		Cutscene cutscene = currentCutscene;
		cutscene.UpdateCutscene(cutscene.Length);
		StopCurrent();
		// a cutscene that names no next gameplay gives back the one it interrupted
		GameplaysManager gameplaysManager = GameplaysManager.Instance;
		if (!cutscene.isFakeCutscene && cutscene.nextGameplay == GameplaysManager.GameplayTypes.None && gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Cutscene && gameplayBefore != GameplaysManager.GameplayTypes.None)
		{
			gameplaysManager.OnChangeGameplay(gameplayBefore);
		}
		GameManager.Instance.SendMessage("OnCutSceneEnded", cutscene);
		if (cutscene.hasBoosters)
		{
			Manager<UIManager>.Get().PushPopup("FightBoostPopup");
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (currentCutscene == null)
		{
			return;
		}
		Cutscene playing = currentCutscene;
		float elapsed = TimeManager.Instance.MasterSource.TotalTime - startTime;
		playing.UpdateCutscene(elapsed);
		// an event may have stopped it or started another one
		if (currentCutscene == playing && elapsed >= playing.Length)
		{
			FinishCutscene();
		}
	}
}
