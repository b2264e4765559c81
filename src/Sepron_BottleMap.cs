/*
 * Bottle map collectable that only replaces the base effect offsets in Start, raising the
 * particles and marker above its pivot.
 */
using UnityEngine;

public class Sepron_BottleMap : Collectable
{
	#region Unity Functions

	void Start()
	{
		base.Start();

		particlesPosition			= new Vector3(0.0f, 0.25f, 0.0f);
		particlesRotation			= new Vector3(-90.0f, 0.0f, 0.0f);
		
		distanceEffectPosition		= new Vector3(0.0f, 0.18f, 0.0f);
		distanceEffectRotation		= new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	#endregion
}
