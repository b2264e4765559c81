/*
 * Drives a character's animator. On enable it starts idling or fishing, depending on State. While
 * State is neither FISHING nor WALK, Update picks a fresh idle clip each time a random 3 to 6
 * second timeout runs out.
 */
using UnityEngine;

public class Callum : MonoBehaviour
{
    public enum States { IDLE, IDLE_1, IDLE_2, WALK, FISHING }

    public Animator CallumAnimator;

    public States State;

    private float nextIdleTimer, nextIdleTimeout;

	void OnEnable()
	{
		if(State==States.IDLE)
		{
        	Idle();
		}
		else if(State == States.FISHING)
		{
        	Fishing();
		}
	}

	public void Idle()
	{
        nextIdleTimer = TimeManager.time;
        nextIdleTimeout = Random.Range(3.0f, 6.0f);

		string suffix = string.Empty;
        // One call in five picks a variant, split evenly between suffix "1" and "2"; for example,
        // rolls of 0 and then 1 give Callum_stay2, and any first roll from 1 to 4 gives plain
        // Callum_stay.
        if( Random.Range( 0, 5 ) == 0 )
        {
            suffix = "2";

            if( Random.Range( 0, 2 ) == 0 )
                suffix = "1";
        }
		
		CallumAnimator.CrossFade("Callum_stay" + suffix, 0.2f);
	}
	
	public void Fishing()
	{
		CallumAnimator.CrossFade("Callum_fishing", 0.2f);
	}
	
	public void Walk()
	{
		CallumAnimator.CrossFade("Callum_walk", 0.2f);
	}

	void Update()
	{
        if ( State != States.FISHING && State != States.WALK && (TimeManager.time - nextIdleTimer) > nextIdleTimeout )
        {
            Idle();
            return;
        }
	}
}
