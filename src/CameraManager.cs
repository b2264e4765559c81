/*
 * Sits on the main camera and owns what every camera behaviour shares: the shake offset (Noise)
 * that WorldCamera adds to its position and look target, the default field of view, and the battle
 * view. StartShake ramps a shake in, holds it and ramps it out; Update turns it into a new random
 * Noise each frame. During a battle's fight phases LateUpdate keeps the camera on the current
 * slice's camera point (KillQTE and SpamBubbles use their own kill camera). Going back to the open world stops the shake and the battle view.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	public enum ShakeTypes { None, MoreDown, MoreUp, Random }
	public enum EasingTypes { Linear, EaseOutQuad }

	private static CameraManager instance;

	protected Camera cam;
	protected float defaultFov = 60f;
	protected BattleData currentBattleData;
	protected GameplaysManager.GameplayTypes currentGameplay = GameplaysManager.GameplayTypes.OpenWorld;

	protected ShakeTypes shakeType = ShakeTypes.None;
	protected float shakeIntensity;
	protected float shakeStartTime = -1;
	protected float shakeDuration;
	protected float shakeSmoothStart;
	protected float shakeSmoothEnd;
	protected bool shakeX;
	protected bool shakeY;
	protected Vector3 noise = Vector3.zero;

	/// <summary>
	/// Found on the camera tagged MainCamera when Awake has not run yet.
	/// </summary>
	public static CameraManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				if (go != null)
				{
					instance = go.GetComponent<CameraManager>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Offset of the current shake, zero when none runs.
	/// </summary>
	public Vector3 Noise
	{
		get { return noise; }
	}

	/// <summary>
	/// Maps a 0..1 progress through the easing curve.
	/// </summary>
	public static float Ease(EasingTypes type, float t)
	{
		t = Mathf.Clamp01(t);
		if (type == EasingTypes.EaseOutQuad)
		{
			return t * (2f - t);
		}
		return t;
	}

	/// <summary>
	/// Starts a shake of the given strength for duration seconds, faded in over smoothStart and out
	/// over smoothEnd. shakeOnX and shakeOnY choose the axes a Random shake moves on; MoreDown and
	/// MoreUp always push vertically. A new shake replaces the running one.
	/// </summary>
	public void StartShake(ShakeTypes type, float intensity, float duration, float smoothStart, float smoothEnd, bool shakeOnX, bool shakeOnY)
	{
		if (type == ShakeTypes.None || duration <= 0)
		{
			return;
		}
		shakeType = type;
		shakeIntensity = intensity;
		shakeDuration = duration;
		shakeSmoothStart = smoothStart;
		shakeSmoothEnd = smoothEnd;
		shakeX = shakeOnX;
		shakeY = shakeOnY;
		shakeStartTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	protected void StopShake()
	{
		shakeStartTime = -1;
		shakeType = ShakeTypes.None;
		noise = Vector3.zero;
	}

	/// <summary>
	/// Strength of the shake at elapsed seconds: ramps up, holds, ramps down, zero after the end.
	/// </summary>
	protected float ShakeEnvelope(float elapsed)
	{
		if (elapsed < 0 || elapsed > shakeDuration)
		{
			return 0f;
		}
		float k = 1f;
		if (shakeSmoothStart > 0 && elapsed < shakeSmoothStart)
		{
			k = elapsed / shakeSmoothStart;
		}
		float left = shakeDuration - elapsed;
		if (shakeSmoothEnd > 0 && left < shakeSmoothEnd)
		{
			k = Mathf.Min(k, left / shakeSmoothEnd);
		}
		return shakeIntensity * k;
	}

	void OnGameplayChanged(GameplaysManager.GameplayTypes newGameplayType)
	{
		currentGameplay = newGameplayType;
		if (newGameplayType == GameplaysManager.GameplayTypes.OpenWorld)
		{
			StopShake();
			currentBattleData = null;
		}
	}

	void OnInitBattle(BattleData battleData)
	{
		currentBattleData = battleData;
		StopShake();
	}

	void OnResetFov()
	{
		if (cam != null)
		{
			cam.fieldOfView = defaultFov;
		}
	}

	void Awake()
	{
		instance = this;
		cam = GetComponent<Camera>();
		if (cam != null)
		{
			defaultFov = cam.fieldOfView;
		}
	}

	void Update()
	{
		if (shakeStartTime < 0)
		{
			return;
		}
		float elapsed = TimeManager.Instance.MasterSource.TotalTime - shakeStartTime;
		if (elapsed > shakeDuration)
		{
			StopShake();
			return;
		}
		float a = ShakeEnvelope(elapsed);
		float rx = Random.Range(-1f, 1f) * a;
		float ry = Random.Range(-1f, 1f) * a;
		switch (shakeType)
		{
			case ShakeTypes.MoreDown:
				noise = new Vector3(rx * 0.3f, -Mathf.Abs(ry), 0f);
				break;
			case ShakeTypes.MoreUp:
				noise = new Vector3(rx * 0.3f, Mathf.Abs(ry), 0f);
				break;
			default:
				noise = new Vector3(shakeX ? rx : 0f, shakeY ? ry : 0f, 0f);
				break;
		}
	}

	/// <summary>
	/// In the fight phases of a battle the camera stands on the current slice's camera point.
	/// </summary>
	void LateUpdate()
	{
		if (currentBattleData == null)
		{
			return;
		}
		// KillQTE and SpamBubbles have their own kill camera; cutscenes drive the camera themselves.
		switch (currentGameplay)
		{
			case GameplaysManager.GameplayTypes.Fight:
			case GameplaysManager.GameplayTypes.Throw:
			case GameplaysManager.GameplayTypes.Resist:
			case GameplaysManager.GameplayTypes.Pump:
			case GameplaysManager.GameplayTypes.Climb:
				break;
			default:
				return;
		}
		BattleSliceData slice = currentBattleData.CurrentSliceData;
		if (slice == null || slice.cameraTr == null)
		{
			return;
		}
		transform.position = slice.cameraTr.position + noise;
		transform.rotation = slice.cameraTr.rotation;
	}
}
