/*
 * Player input for fights, on the GameManagers object. A touch that starts on a UI button is the
 * button's. Off the buttons, a short tap skips the cutscene playing (OnSkipCutscene) or, in the
 * pump and resist slices, counts as GameManager.TouchInput; a drag is a swipe: it reaches the
 * player, who hands it on to the battle, as OnSwipeRequest with the direction of its angle.
 * SwipeDirections names the eight directions a swipe can take.
 */
using UnityEngine;

public class PlayerInputs : MonoBehaviour
{
	public enum SwipeDirections
	{
		Left,
		Right,
		Down,
		Up,
		ToUpLeft,
		ToUpRight,
		ToDownLeft,
		ToDownRight
	}

	// the directions by the angle of the drag, counterclockwise in 45 degree steps from the right
	private static readonly SwipeDirections[] byAngle =
	{
		SwipeDirections.Right, SwipeDirections.ToUpRight, SwipeDirections.Up, SwipeDirections.ToUpLeft,
		SwipeDirections.Left, SwipeDirections.ToDownLeft, SwipeDirections.Down, SwipeDirections.ToDownRight
	};

	public float maxTapTime = 0.3f;
	public float minSwipeInches = 0.25f;

	protected Vector3 touchStartPos;
	protected float touchStartTime = -1;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			touchStartPos = Input.mousePosition;
			touchStartTime = UIManager.Instance.IsButtonUnder(touchStartPos) ? -1 : Time.realtimeSinceStartup;
		}
		else if (Input.GetMouseButtonUp(0) && touchStartTime >= 0)
		{
			Vector3 drag = Input.mousePosition - touchStartPos;
			if (drag.magnitude >= minSwipeInches * UIManager.screenDpi)
			{
				int step = Mathf.RoundToInt(Mathf.Atan2(drag.y, drag.x) * Mathf.Rad2Deg / 45f);
				GameManager.Instance.playerGO.SendMessage("OnSwipeRequest", byAngle[(step + 8) % 8]);
			}
			else if (Time.realtimeSinceStartup - touchStartTime <= maxTapTime)
			{
				if (GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.Cutscene)
				{
					CutscenesManager.Instance.SendMessage("OnSkipCutscene");
				}
				else
				{
					GameManager.Instance.TouchInput();
				}
			}
			touchStartTime = -1;
		}
	}
}
