/*
 * Sits on the object tagged "LightsManager" and owns the scene's battle lighting. The beast light
 * lights a beast during its fight; OnDeactivateBeastLight, sent when the player is back in the open
 * world, switches it off.
 */
using UnityEngine;

public class LightsManager : MonoBehaviour
{
	public GameObject BeastLight;

	void OnDeactivateBeastLight()
	{
		if (BeastLight != null)
		{
			BeastLight.SetActive(false);
		}
	}
}
