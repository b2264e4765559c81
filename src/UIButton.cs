/*
 * A touch button of the UI. A press on it fires onPressedEvent, the release over it fires
 * onReleaseEvent and a release elsewhere fires onReleaseOutsideEvent; each signal hands the button
 * to its targets, so handlers look like "void X(UIButton b)". UIManager routes touches to the
 * button under the finger (BoxCollider2D, highest inputLayer first); the host and the code can
 * also call Press() and Release() directly, which act like a touch on the button. A Disabled or
 * Hidden button, a button on an inactive object, a button covered by one of a higher inputLayer
 * and any button while UIManager.disableInputs is set give no signal. With
 * shouldDisablePressSignal / shouldDisableReleaseSignal (the default) a second press or release
 * in the same frame, as when a touch also arrives as a mouse click, is dropped.
 */
using UnityEngine;
using SBS.Core;

public class UIButton : MonoBehaviour
{
	public enum StateType
	{
		Normal,
		JustPressed,
		Pressed,
		Disabled,
		Hidden,
		Selected
	}

	public Signal onPressedEvent = new Signal();
	public Signal onReleaseEvent = new Signal();
	public Signal onReleaseOutsideEvent = new Signal();

	public bool shouldDisablePressSignal = true;
	public bool shouldDisableReleaseSignal = true;

	// touches go to the button with the highest layer under the finger
	public int inputLayer = 0;

	protected StateType state = StateType.Normal;
	protected bool isHeld;
	protected int lastPressFrame = -1;
	protected int lastReleaseFrame = -1;

	public StateType State
	{
		get { return state; }
		set
		{
			state = value;
			// any state but the pressed ones ends a running press without a signal
			if (value != StateType.JustPressed && value != StateType.Pressed)
			{
				isHeld = false;
			}
		}
	}

	// Can this button take a touch now?
	public bool IsInteractable
	{
		get
		{
			if (!gameObject.activeInHierarchy || !enabled || state == StateType.Disabled || state == StateType.Hidden)
			{
				return false;
			}
			UIManager uiManager = UIManager.Instance;
			return uiManager == null || (!uiManager.disableInputs && !uiManager.IsButtonBlocked(this));
		}
	}

	// A touch going down on the button.
	public void Press()
	{
		if (!IsInteractable)
		{
			return;
		}
		isHeld = true;
		state = StateType.JustPressed;
		if (shouldDisablePressSignal && lastPressFrame == Time.frameCount)
		{
			return;
		}
		lastPressFrame = Time.frameCount;
		onPressedEvent.Invoke(this);
	}

	// The touch coming up over the button.
	public void Release()
	{
		EndPress(onReleaseEvent);
	}

	// The touch coming up away from the button.
	public void ReleaseOutside()
	{
		EndPress(onReleaseOutsideEvent);
	}

	protected void EndPress(Signal signal)
	{
		if (!isHeld)
		{
			return;
		}
		isHeld = false;
		if (state == StateType.Disabled || state == StateType.Hidden || !gameObject.activeInHierarchy)
		{
			return;
		}
		state = StateType.Normal;
		if (shouldDisableReleaseSignal && lastReleaseFrame == Time.frameCount)
		{
			return;
		}
		lastReleaseFrame = Time.frameCount;
		signal.Invoke(this);
	}

	// Is the UI-space point (x, y) inside the button's box?
	public bool Contains(Vector3 point)
	{
		BoxCollider2D box = GetComponent<BoxCollider2D>();
		if (box == null || !box.enabled)
		{
			return false;
		}
		Vector3 scale = transform.lossyScale;
		Vector3 center = transform.position;
		return Mathf.Abs(point.x - center.x) <= Mathf.Abs(box.size.x * scale.x) * 0.5f
			&& Mathf.Abs(point.y - center.y) <= Mathf.Abs(box.size.y * scale.y) * 0.5f;
	}

	private void Update()
	{
		if (state == StateType.JustPressed && lastPressFrame != Time.frameCount)
		{
			state = StateType.Pressed;
		}
	}

	private void OnDisable()
	{
		// a button that goes away drops its touch; Disabled and Hidden stay as set
		isHeld = false;
		if (state == StateType.JustPressed || state == StateType.Pressed)
		{
			state = StateType.Normal;
		}
	}
}
