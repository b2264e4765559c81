/*
 * How UI objects are stretched for the screen's shape. World scaling stretches UI-space distances
 * by the screen's aspect ratio over the 1.5 the screens are laid out for (see
 * UIManager.GetScaling).
 */
using UnityEngine;

public class UILayoutAndScaling : MonoBehaviour
{
	public enum ScalingType
	{
		World
	}
}
