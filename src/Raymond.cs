/*
 * On each enable, plays the Animator state that matches State; NONE plays nothing and leaves the
 * Animator as it is.
 */
using UnityEngine;

public class Raymond : MonoBehaviour 
{	
	public enum States
	{
		NONE = 0,
		IDLE = 1,
		SCARED = 2,
	}

	public Animator Anim;
	public States State;
	
	
	void OnEnable()
	{
		if( State == States.IDLE )
		{
			Anim.Play( "Raymond_Idle");
		}
		else if( State == States.SCARED )
		{
			Anim.Play( "Raymond_Scared" );
		}
	}
	
}
