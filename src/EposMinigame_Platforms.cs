/*
 * Links three switch handlers to three platform groups, each of which runs a camera shot on the
 * shared CamTarget while its platforms rotate to their next pose.
 */
using UnityEngine;


public class EposMinigame_Platforms : MonoBehaviour 
{
    public Transform CamTarget;
    public PlatformsGroup Platforms1;
    public PlatformsGroup Platforms2;
    public PlatformsGroup Platforms3;

	// Use this for initialization
	private void Start () 
    {

	}
	
	// Update is called once per frame
	private void Update () 
    {

	}

    private void OnSwitchHit_1()
    {
        Platforms1.CyclePos(CamTarget);
    }

    private void OnSwitchHit_2()
    {
        Platforms2.CyclePos(CamTarget);
    }

    private void OnSwitchHit_3()
    {
        Platforms3.CyclePos(CamTarget);
    }

}
