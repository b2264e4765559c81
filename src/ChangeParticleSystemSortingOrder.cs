/*
 * On Start, sets the sortingOrder of the attached particle system's renderer to NewSortingOrder.
 */
using UnityEngine;

public class ChangeParticleSystemSortingOrder : MonoBehaviour 
{
	public int NewSortingOrder;


	// Use this for initialization
	void Start() 
	{
		GetComponent<ParticleSystem>().renderer.sortingOrder = NewSortingOrder;
	}
}
