/*
 * Shakes the camera and spawns five FX_PalmFall copies spaced along FallPosition's up axis.
 */
using UnityEngine;

public class AnimEvents : MonoBehaviour 
{
	public Transform FallPosition;
	public GameObject FX_PalmFall;
	
	public void AddPalmFallPuff()
	{
		CameraManager.Instance.StartShake(CameraManager.ShakeTypes.MoreDown, 0.05f, 0.1f, 0.1f, 0.1f, true, true );
		// The offsets are -1, -0.5, 0, 0.5 and 1 units along up, and each instance is destroyed 4
		// seconds after it spawns.
		Destroy(Instantiate(FX_PalmFall, FallPosition.position, Quaternion.identity) as GameObject, 4);
		Destroy(Instantiate(FX_PalmFall, FallPosition.position + FallPosition.up * -0.5f, Quaternion.identity) as GameObject, 4);
		Destroy(Instantiate(FX_PalmFall, FallPosition.position + FallPosition.up * 0.5f, Quaternion.identity) as GameObject, 4);
		Destroy(Instantiate(FX_PalmFall, FallPosition.position + FallPosition.up * 1, Quaternion.identity) as GameObject, 4);
		Destroy(Instantiate(FX_PalmFall, FallPosition.position + FallPosition.up * -1, Quaternion.identity) as GameObject, 4);
	}
}
