/*
 * Drives a catapult that throws a barrel, and switches the gate between its intact, animating and
 * destroyed objects when DestroyGate is called from outside. Start holds the barrel still and
 * restores the gate from a saved flag. ShootBarrel plays the throw and then releases the barrel
 * with impulses. DestroyGateTask plays the gate clip, keeps only the end object and saves the
 * flag.
 */
using UnityEngine;
using System.Collections;

public class Catapult : MonoBehaviour
{
	public GameObject FlamingBarrel;
	public GameObject CatapultModel;
	
	public GameObject GateStart;
	public GameObject GateAnim;
	public GameObject GateEnd;
	
	private void Start()
	{
		// Kinematic keeps the barrel resting on the catapult until ShootBarrelTask clears it.
		FlamingBarrel.GetComponent<Rigidbody>().isKinematic = true;
	
		LoadGateStatus();
	}
	
	public void ShootBarrel()
	{
		StartCoroutine( ShootBarrelTask() );
	}
	
	private void ShowBarrel()
	{
		FlamingBarrel.SetActive(true);
	}
	
	private IEnumerator ShootBarrelTask()
	{
		Rigidbody pBarrel = FlamingBarrel.GetComponent<Rigidbody>();
		
		Animation pCatapultAnim = CatapultModel.GetComponent<Animation>();
		
		pCatapultAnim.Play("Catapult@");
		
		// Release waits for the whole throw clip plus a small margin, so the barrel leaves at the
		// end of the swing.
		yield return new WaitForSeconds( pCatapultAnim.clip.length + 0.01f );
				
		pBarrel.isKinematic = false;
		pBarrel.AddForce( CatapultModel.transform.right*5.0f + pBarrel.transform.up*13.0f, ForceMode.Impulse );
		pBarrel.AddTorque( new Vector3(6.0f, 5.0f, 9.0f), ForceMode.Impulse );
	}
	
	public void DestroyGate()
	{
		// Runs on GameManager, so the wait and the save continue even if this object is disabled
		// or destroyed meanwhile.
		GameManager.Instance.StartCoroutine( DestroyGateTask() );
	}
	
	private IEnumerator DestroyGateTask()
	{
		GateStart.SetActive(false);
		GateAnim.SetActive(true);
		
		float fWait = GateAnim.GetComponent<Animation>().clip.length;
		
		yield return new WaitForSeconds( fWait + 1.0f );
		
		GateAnim.SetActive(false);
		GateEnd.SetActive(true);
		
		Destroy( GateStart );
		Destroy( GateAnim );
		
		SaveGateStatus();
	}
	
	private void LoadGateStatus()
	{
		bool bdest = bool.Parse( DataManager.GetGenericData("EposGateDestroyed", false));
		if( bdest )
		{
			Destroy( FlamingBarrel );
			Destroy( GateStart );
			Destroy( GateAnim );
			GateEnd.SetActive(true);
			
			// Starting at 99% of the clip shows the catapult in its thrown pose without replaying
			// the throw.
			CatapultModel.GetComponent<Animation>()["Catapult@"].normalizedTime = 0.99f;
			CatapultModel.GetComponent<Animation>().Play();
		}
		else
		{
			GateStart.SetActive(true);
			GateAnim.SetActive(false);
			GateEnd.SetActive(false);
		}
	}
	
	private void SaveGateStatus()
	{
		DataManager.SetGenericData("EposGateDestroyed", true);
		
		QuestManager.Instance.Notify("QuestMsgEvent", "GateBattlefieldsDestroyed", false);
		
		QuestManager.Instance.SaveActiveQuests();
	}
}
