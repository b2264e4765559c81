/*
 * Marks a popup that UIManager can stack with PushPopup; the popup is the object of that name
 * under the UI and gets OnShow(UIPopup) once pushed. While a popup with pausesGame is in the
 * stack the game's master clock stands still.
 */
using UnityEngine;

public class UIPopup : MonoBehaviour
{
	public bool pausesGame = false;
}
