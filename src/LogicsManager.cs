/*
 * Switches gameplay modes by enabling only those Logic and CameraType components on this object
 * whose gameplayType matches the new type, and disabling the rest.
 */
using UnityEngine;

public class LogicsManager : MonoBehaviour {

	// members
	protected Logic[] logics;
	protected CameraType[] cameras;

	// Use this for initialization
	void Awake () {
		// Captured once in Awake, so components added later are never toggled.
		logics = gameObject.GetComponents<Logic>();
		cameras = gameObject.GetComponents<CameraType>();
	}

	void OnGameplayChanged(GameplaysManager.GameplayTypes newGameplayType) {
		int count = logics.Length;
		for (int i = 0; i < count; i++) {
			logics[i].enabled = logics[i].gameplayType == newGameplayType;
		}
		count = cameras.Length;
		for (int i = 0; i < count; i++) {
			cameras[i].enabled = cameras[i].gameplayType == newGameplayType;
		}
	}
}
