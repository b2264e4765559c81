/*
 * Gives each child rigidbody a random impulse torque at start and destroys the object 10 seconds
 * later.
 */
using UnityEngine;

public class BrokenBarrel : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Destroy(gameObject, 10.0f);

		// Add random forces
		Rigidbody [] parts = gameObject.GetComponentsInChildren<Rigidbody>();

		for(int i = 0; i < parts.Length; ++i)
		{
			parts[i].AddTorque(Random.Range(15.0f, 40.0f), Random.Range(14.0f, 48.0f), Random.Range(14.0f, 48.0f), ForceMode.Impulse);
		}
	}
}
