/*
 * The main camera's behaviour during cutscenes: it keeps the camera on the playing cutscene's
 * camera point, plus the shake offset. CutscenesManager sets the target; the camera's
 * LogicsManager enables it for the Cutscene gameplay.
 */
using UnityEngine;

public class CutsceneCamera : CameraType
{
	public Transform target;

	void Awake()
	{
		if (gameplayType == GameplaysManager.GameplayTypes.None)
		{
			gameplayType = GameplaysManager.GameplayTypes.Cutscene;
		}
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Vector3 noise = Vector3.zero;
		if (CameraManager.Instance != null)
		{
			noise = CameraManager.Instance.Noise;
		}
		transform.position = target.position + noise;
		transform.rotation = target.rotation;
	}
}
