/*
 * On each enable, plays the idle cutscene state when State is IDLE; NONE plays nothing.
 */
using UnityEngine;

public class Tom : MonoBehaviour 
{
	public enum States
	{
		NONE = 0,
		IDLE = 1,
	}

	public Animator Anim;
	public States State;
	
	
	void OnEnable()
	{
		if( State == States.IDLE )
		{
			Anim.Play( "Pla_idle_cutscene");
		}
	}
	
}
