/*
 * When enabled, plays the sitting idle or the scared animation chosen by State; NONE leaves the
 * animator untouched.
 */
using UnityEngine;

public class Brendan : MonoBehaviour {

	public enum States { NONE, SIT, SCARED }
	
	public Animator BrendanAnimator;
	public States State;


	void OnEnable()
	{
		if(State==States.SIT)
		{
			BrendanAnimator.Play("Brendan_Idle_Sit");
		}
		else if(State == States.SCARED)
		{
        	BrendanAnimator.Play("Brendan_Scared");
		}
	}
}
