/*
 * Pins the hero to a rocking boat every frame. During a fight the hero's x and z come from the
 * current battle slice anchor; otherwise they stay as they are. The height follows the boat plus a
 * fixed offset, and the beast is told that height. Rotation adds the boat's smoothed roll on top
 * of either the anchor rotation or the hero's own rotation. OnInitBattle must run before any fight
 * frame, since fight frames read currentBattleData; it also takes the transform away from
 * Character until this component is disabled.
 */
using UnityEngine;

public class PlayerFollowBoat : MonoBehaviour {
	
	public Boat boat;
	
	protected GameplaysManager gameplaysManager;
	protected GameObject playerGO;
	protected float followBoatSmoothVel;
	protected float smoothToBoatRoll;
	
	protected BattleData currentBattleData;
	protected bool disableUpdates;
	
	protected GameObject beastGO;
	
	/// <summary>
	/// Roll applied last frame. Outside fights it is undone before the next roll is added, so the
	/// roll never piles up.
	/// </summary>
	protected Quaternion prevQ = Quaternion.identity;
	protected bool justChanged;
	protected float accum;
	protected Quaternion currentRot;
	protected Quaternion rotAtChange;
	
	void OnDisableFollowBoatUpdates ()
	{
		Debug.Log("DISABLE");
		disableUpdates = true;
	}
	
	void OnInitBattle (BattleData battleData)
	{	
		currentBattleData = battleData;
		beastGO = currentBattleData.mainBeastGO;
		// Stops Character from writing the transform, so the position and rotation set here are
		// the ones that stick. OnDisable hands control back.
		playerGO.GetComponent<Character>().updateTransform = false;	
	}
	
	void Awake ()
	{
		gameplaysManager = GameplaysManager.Instance;
		playerGO = GameManager.Instance.playerGO;
	}
	
	void Start ()
	{
		
	}
	
	void OnEnable (){		
		boat.gameObject.SetActive(true);
		// Re-arms the updates that OnDisableFollowBoatUpdates turned off.
		disableUpdates = false;
	}
	
	void OnDisable (){
		if (playerGO != null)
			playerGO.GetComponent<Character>().updateTransform = true;
	}
	
	void OnGameplayChanged (GameplaysManager.GameplayTypes gameplayType)
	{
		if (gameplayType == GameplaysManager.GameplayTypes.Fight) {		
			justChanged = true;					
			accum = 0;
			// Starting pose of the blend toward the slice anchor, which Update runs while
			// justChanged is set.
			rotAtChange = playerGO.transform.rotation;
			smoothToBoatRoll = 0;
		}
	}
	
	void Update () 
	{		
		if (!enabled || disableUpdates)
			return;
		
		float masterDeltaTime = TimeManager.Instance.MasterSource.DeltaTime;	

		float boatOffsetHeight = 0.18f;
		float posx, posz;

		if (gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Fight) {
			posx = currentBattleData.CurrentSliceData.playerPosTr.position.x;						
			posz = currentBattleData.CurrentSliceData.playerPosTr.position.z;
		}
		else {
			posx = playerGO.transform.position.x;						
			posz = playerGO.transform.position.z;
		}
		
		Vector3 finalPos;
		// Once the boat is destroyed, the hero keeps its own position, x and z included.
		if (boat.IsDestroyed) {
			finalPos = playerGO.transform.position;
		}
		else {	
			finalPos = new Vector3(posx,
									boat.transform.position.y + boatOffsetHeight,
									posz);
		}
		playerGO.transform.position = finalPos;
		
		if (beastGO != null)
			beastGO.SendMessage ("OnUpdateHeight", finalPos.y, SendMessageOptions.DontRequireReceiver);
		
		if (gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Fight) {
			if (justChanged) {

				// accum reaches 1 after about 0.67 s of master time (1 / 1.5), which sets the
				// length of the blend.
				accum += masterDeltaTime * 1.5f;							
				playerGO.transform.rotation = Quaternion.Lerp(rotAtChange, currentBattleData.CurrentSliceData.playerPosTr.rotation, accum);
				
				smoothToBoatRoll = 0;

				// Until the blend ends the frame returns here, so no roll is applied during it.
				// Because smoothToBoatRoll is held at 0, the roll then eases in from zero.
				if (accum >= 1)
					justChanged = false;
				else
					return;
			}	
			else {			
				playerGO.transform.rotation = currentBattleData.CurrentSliceData.playerPosTr.rotation;
			}
			
			
		}
		
		
		// Eases toward the boat's roll. With a 0.02 s frame the step is 0.08, so a jump from 0 to
		// 10 degrees moves 0.8 degrees this frame.
		smoothToBoatRoll = Mathf.Lerp(smoothToBoatRoll, boat.Roll, masterDeltaTime * 4);
		// The axis is the boat's forward expressed in the hero's local space, because the roll is
		// multiplied on the right of the hero's rotation, where it acts in local axes.
		Quaternion boatRotation = Quaternion.AngleAxis(smoothToBoatRoll, playerGO.transform.InverseTransformDirection(boat.transform.forward));
		
		if (gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Fight) {
			prevQ = boatRotation;
			// In a fight the anchor rotation is set fresh each frame, so there is no old roll to
			// undo; prevQ keeps this roll so the first frame after the fight can take it out.
			playerGO.transform.rotation = currentBattleData.CurrentSliceData.playerPosTr.rotation * boatRotation;				
		}
		else {
			// Outside fights the hero's rotation may also change elsewhere, so only last frame's
			// roll is taken out before the new one is put in.
			playerGO.transform.rotation = playerGO.transform.rotation * Quaternion.Inverse(prevQ) * boatRotation;				
			prevQ = boatRotation;
		}
		
		
		
	}
}
