/*
 * Pirate sword collectable that sets its effect offsets in Start, lowering both effects and giving
 * the marker a larger start size.
 */
using UnityEngine;

public class Sepron_PirateSword : Collectable
{
	#region Unity Functions

	void Start()
	{
		base.Start();
		
		
		particlesRotation			= new Vector3(-90.0f, 0.0f, 0.0f);
		particlesPosition			= new Vector3(0.0f, -0.2f, 0.0f);

		distanceEffectPosition		= new Vector3(0.01533317f, -0.8211756f, -0.06516404f);
		distanceEffectRotation		= new Vector3(0.0f, 0.0f, 0.0f);
        distanceEffectStartSize     = 4.0f;
	}

	#endregion
}
