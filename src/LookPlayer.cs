/*
 * Turns an NPC (or its head) towards the player around the vertical axis, smoothly, while the
 * player is within MaxDistance. Switching the component off leaves the NPC facing where it was.
 */
using UnityEngine;

public class LookPlayer : MonoBehaviour
{
	public float TurnSpeed = 5.0f;
	public float MaxDistance = 10.0f;

	void LateUpdate()
	{
		if (WorldGame.Instance == null || WorldGame.Instance.Player == null)
		{
			return;
		}
		Vector3 kToPlayer = WorldGame.Instance.Player.transform.position - transform.position;
		kToPlayer.y = 0.0f;
		if (kToPlayer.sqrMagnitude < 0.0001f || kToPlayer.sqrMagnitude > MaxDistance * MaxDistance)
		{
			return;
		}
		Quaternion kWanted = Quaternion.LookRotation(kToPlayer);
		transform.rotation = Quaternion.Slerp(transform.rotation, kWanted, Mathf.Clamp01(TurnSpeed * TimeManager.deltaTime));
	}
}
