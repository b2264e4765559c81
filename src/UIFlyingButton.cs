/*
 * A button that flies in over the fight for a limited time (the quick-time buttons UIRoot
 * spawns). SetLifeTime starts its clock: when the time is up, or once it was tapped, it hides
 * itself, which frees it for UIRoot's pool and drops the release target UIRoot gave it. A life
 * time below zero means it stays until tapped.
 */
using UnityEngine;

public class UIFlyingButton : MonoBehaviour
{
	private float endTime = -1f;
	private UIButton button;

	public void SetLifeTime(float seconds)
	{
		endTime = seconds < 0f ? -1f : TimeManager.time + seconds;
		button = GetComponent<UIButton>();
		button.onReleaseEvent.AddTarget(gameObject, "OnFlyingButtonReleased");
	}

	private void Update()
	{
		if (endTime >= 0f && TimeManager.time >= endTime)
		{
			gameObject.SetActive(false);
		}
	}

	private void OnFlyingButtonReleased(UIButton pButton)
	{
		gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		endTime = -1f;
		if (button != null)
		{
			button.onReleaseEvent.RemoveAllTargets();
		}
	}
}
