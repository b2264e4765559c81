/*
 * Detects gate crossings from which of two triggers the player touched last. Touching inside after
 * outside counts as entering: the parent is notified with isAlternate, and the entrance marker is
 * saved as the last gate. Touching outside after inside counts as leaving and records the exit
 * marker without saving.
 */
using UnityEngine;

public class HabitatEntrance : MonoBehaviour {

	public GameObject marker_entrance;
	public GameObject marker_exit;
	public bool isAlternate;
	protected float insideEnterTime = -1;
	protected float outsideEnterTime = -1;
	
	private void OnGateEntered(bool isInside)
	{
		float t = TimeManager.Instance.MasterSource.TotalTime;
		
		if(isInside == true)
			insideEnterTime = t;
		else
			outsideEnterTime = t;
		
		// A timestamp of -1 means reset, so both must be positive; outside at 10 and then inside
		// at 12 counts as entering.
		if(insideEnterTime > outsideEnterTime && outsideEnterTime > 0)	
		{
			insideEnterTime = -1;
			outsideEnterTime = -1;
			transform.parent.SendMessage("OnGateEntered", isAlternate );
			
			if(marker_entrance!=null)
			{
				Debug.Log("set last gate to"+marker_entrance.name);
				GameData.LastGateName = marker_entrance.name;
				DataManager.SavePlayerData();
			}
		}
		
		if(outsideEnterTime > insideEnterTime && insideEnterTime > 0)	
		{
			insideEnterTime = -1;
			outsideEnterTime = -1;
			
			if(marker_exit!=null)
			{
				GameData.LastGateName = marker_exit.name;
			}
		}
	}
	
	
	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
}
