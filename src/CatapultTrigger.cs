/*
 * Reacts to the flying barrel entering this trigger: it replaces the barrel with broken pieces and
 * an explosion effect, shakes the camera, plays a sound and tells the scene's Catapult to destroy
 * its gate.
 */
using UnityEngine;

public class CatapultTrigger : MonoBehaviour 
{
	public GameObject BrokenBarrelPrefab;
	public GameObject FX_FenceExplosion;

	private void OnTriggerEnter( Collider kCollider )
	{
		//Make sure they hit the correct element (Barrel)
		if( kCollider.name.Contains("FlamingBarrel") )
		{
			//Spawn the broken part
			AddBrokenBarrel( kCollider.transform );
			
			//Remove the barrel from world
			Destroy( kCollider.gameObject );
			
			// The collider's transform can still be read here because Destroy takes effect only at
			// the end of the frame.
			GameObject fxObj = (GameObject) Instantiate( FX_FenceExplosion, kCollider.transform.position, Quaternion.identity );
			Destroy( fxObj, 3.0f );
			
			CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.32f, 0.25f, 0.1f, 0.1f, true, true);
				
			GameAudioManager.Instance.PlaySound("explosion_door", false);
			
			GameObject.Find("Catapult").GetComponent<Catapult>().DestroyGate();
		}
	}
	
	private void AddBrokenBarrel( Transform kPos )
	{
		GameObject pTmpBarrel = Instantiate( BrokenBarrelPrefab, kPos.position, kPos.rotation  ) as GameObject;
	}
}
