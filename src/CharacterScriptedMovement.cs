/*
 * Moves a character along a scripted path: OnSetScriptedMovement eases the transform from where it
 * stands to a target position (and, if asked, rotation) over a duration on the master clock.
 * OnStopImmediately leaves it where it is.
 */
using UnityEngine;

public class CharacterScriptedMovement : MonoBehaviour
{
	protected bool moving;
	protected Vector3 startPos;
	protected Vector3 targetPos;
	protected Quaternion startRot;
	protected Quaternion targetRot;
	protected CameraManager.EasingTypes easing;
	protected float startTime;
	protected float duration;
	protected bool keepRotation;
	protected bool easeRotation;

	/// <summary>
	/// keepRotation leaves the rotation to the caller; otherwise easeRotation turns toward rot along
	/// the way, or rot is taken at once. The move starts after delay seconds, keepHeight keeps the
	/// current height, and pathFraction (0..1, 0 meaning all) is the share of the way travelled,
	/// so the character stops just short of the point.
	/// </summary>
	public void OnSetScriptedMovement(Vector3 pos, Quaternion rot, CameraManager.EasingTypes ease, float time, bool keepRot, int delay, bool keepHeight, float pathFraction, bool easeRot)
	{
		startPos = transform.position;
		startRot = transform.rotation;
		targetPos = pos;
		if (keepHeight)
		{
			targetPos.y = startPos.y;
		}
		if (pathFraction > 0 && pathFraction < 1)
		{
			targetPos = Vector3.Lerp(startPos, targetPos, pathFraction);
		}
		targetRot = rot;
		easing = ease;
		duration = time;
		keepRotation = keepRot;
		easeRotation = easeRot;
		startTime = TimeManager.Instance.MasterSource.TotalTime + delay;
		moving = true;
		if (!keepRotation && !easeRotation)
		{
			transform.rotation = targetRot;
		}
	}

	void OnStopImmediately()
	{
		moving = false;
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}
		float elapsed = TimeManager.Instance.MasterSource.TotalTime - startTime;
		if (elapsed < 0)
		{
			return;
		}
		float t = duration > 0 ? elapsed / duration : 1f;
		float k = CameraManager.Ease(easing, t);
		transform.position = Vector3.Lerp(startPos, targetPos, k);
		if (!keepRotation && easeRotation)
		{
			transform.rotation = Quaternion.Slerp(startRot, targetRot, k);
		}
		if (t >= 1f)
		{
			moving = false;
		}
	}
}
