/*
 * Moves the main camera for a battle's quick-time finish (it sits on the battle object).
 * OnSetStartTransform eases the camera from where it is to a target's position and rotation over a
 * duration on the game clock, so the slow motion slows it too; OnReset stops the move and puts the
 * camera back where the last move started.
 */
using UnityEngine;
using System.Collections;

public class SpamBubblesCamera : MonoBehaviour
{
	private Transform cameraTransform;
	private Vector3 startPosition;
	private Quaternion startRotation;

	public void OnReset()
	{
		StopAllCoroutines();
		if (cameraTransform != null)
		{
			cameraTransform.position = startPosition;
			cameraTransform.rotation = startRotation;
		}
	}

	public void OnSetStartTransform(Transform target, CameraManager.EasingTypes easing, float duration)
	{
		StopAllCoroutines();
		Camera cam = Camera.main;
		if (cam == null || target == null)
		{
			return;
		}
		cameraTransform = cam.transform;
		startPosition = cameraTransform.position;
		startRotation = cameraTransform.rotation;
		StartCoroutine(EaseTo(target, easing, duration));
	}

	private IEnumerator EaseTo(Transform target, CameraManager.EasingTypes easing, float duration)
	{
		float begin = TimeManager.time;
		float t = 0f;
		while (t < 1f)
		{
			t = duration > 0f ? (TimeManager.time - begin) / duration : 1f;
			float k = CameraManager.Ease(easing, t);
			cameraTransform.position = Vector3.Lerp(startPosition, target.position, k);
			cameraTransform.rotation = Quaternion.Slerp(startRotation, target.rotation, k);
			yield return null;
		}
	}
}
