/*
 * The sea surface the boats float on. The water lies at this object's height and rolls in two
 * crossing sine swells, so the height at a point changes with its position and with game time.
 */
using UnityEngine;

public class Ocean : MonoBehaviour
{
	public static Ocean Instance = null;

	public float WaveHeight = 0.15f;
	public float WaveLength = 8.0f;
	public float WaveSpeed = 1.0f;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public float GetWaterHeightAtLocation(float x, float z)
	{
		float k = 2.0f * Mathf.PI / WaveLength;
		float t = TimeManager.time * WaveSpeed;
		float fSwell = (float)(System.Math.Sin(x * k + t) + System.Math.Sin(z * k * 0.7f + t * 1.3f));
		return transform.position.y + WaveHeight * 0.5f * fSwell;
	}
}
