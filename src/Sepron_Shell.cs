/*
 * Shell collectable that only sets its effect offsets in Start, lowering the in-range marker
 * slightly.
 */
using UnityEngine;

public class Sepron_Shell : Collectable
{
	#region Unity Functions

	void Start()
	{
		base.Start();
		
		
		particlesRotation			= new Vector3(-90.0f, 0.0f, 0.0f);
		
		distanceEffectPosition		= new Vector3(0.0f, -0.04564667f, 0.0f);
		distanceEffectRotation		= new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	#endregion
}
