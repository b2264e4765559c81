/*
 * Restores the object's saved state at start and destroys it if that left it inactive and
 * DestroyOnLoadPersistency is set.
 */
using UnityEngine;

public class PersistentObject : MonoBehaviour {
	
	public bool DestroyOnLoadPersistency;
	
	void Start () {
		GameUtils.LoadPersistentStatus(gameObject);
		
		if(!gameObject.activeSelf &&
			DestroyOnLoadPersistency) {
			Destroy(gameObject);
		}
	}
}
