/*
 * Base of the camera behaviours on the main camera. The camera's LogicsManager enables the one
 * whose gameplayType matches the current gameplay and disables the others.
 */
using UnityEngine;

public abstract class CameraType : MonoBehaviour
{
	public GameplaysManager.GameplayTypes gameplayType;
}
