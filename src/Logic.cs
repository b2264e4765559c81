/*
 * Base behaviour tagged with a gameplay type, exposing a read-only character object.
 */
using UnityEngine;

public abstract class Logic : MonoBehaviour {
	
	// members
	public GameplaysManager.GameplayTypes gameplayType;
	protected GameObject characterGO;	
    public GameObject CharacterGO { get { return characterGO; } }
}
