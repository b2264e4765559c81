/*
 * Scatters the pieces under jar_broke with random impulses and removes the whole object after 5
 * seconds.
 */
using UnityEngine;

public class DestroyedJar : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Rigidbody[] _bodyParts = transform.Find("jar_broke").gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in _bodyParts)
		{
			// Integer Range excludes its maximum, so force per axis is -2 to 2 and torque is 5 to
			// 7.
			r.AddForce( new Vector3( Random.Range(-2,3), Random.Range(-2,3), Random.Range(-2,3)), ForceMode.Impulse );
			r.AddTorque( new Vector3( Random.Range(5,8), Random.Range(5,8), Random.Range(5,8)), ForceMode.Impulse );
		}
		
		Destroy(gameObject,5);
	}

}
