/*
 * Starts a short random camera shake when ShakeCamLow runs.
 */
using UnityEngine;

public class UISpecificEvents : MonoBehaviour 
{
    private void ShakeCamLow()
    {
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.058f, 0.120f, 0.1f, 0.1f, true, true);
    }
}
