/*
 * Tar bucket collectable that sets its effect offsets in Start, lowering both effects and giving
 * the marker a start size of 3.
 */
using UnityEngine;

public class Sepron_TarBucket : Collectable
{
	#region Unity Functions

	void Start()
	{
		base.Start();

		particlesPosition			= new Vector3(0.0f, -0.3f, 0.0f);
		particlesRotation			= new Vector3(-90.0f, 0.0f, 0.0f);

		distanceEffectPosition		= new Vector3(0.01307088f, -0.4449161f, 0.0f);
		distanceEffectRotation		= new Vector3(0.0f, 0.0f, 0.0f);
        distanceEffectStartSize     = 3.0f;
	}

	#endregion
}
