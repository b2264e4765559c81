/*
 * A group of tab buttons (the buttons under this object) of which one is highlighted at a time.
 * SetActiveButton shows the given one as Selected and the others as Normal; tapping a tab selects
 * it the same way.
 */
using UnityEngine;

public class UIToggleButton : MonoBehaviour
{
	private UIButton[] buttons;

	private void Awake()
	{
		buttons = GetComponentsInChildren<UIButton>(true);
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].onReleaseEvent.AddTarget(gameObject, "SetActiveButton");
		}
	}

	public void SetActiveButton(UIButton button)
	{
		if (buttons == null)
		{
			buttons = GetComponentsInChildren<UIButton>(true);
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i].State != UIButton.StateType.Disabled && buttons[i].State != UIButton.StateType.Hidden)
			{
				buttons[i].State = buttons[i] == button ? UIButton.StateType.Selected : UIButton.StateType.Normal;
			}
		}
	}
}
