/*
 * Copies Target's world position and rotation onto Replacement in whichever of Awake, Start,
 * OnEnable and OnDisable are flagged.
 */
using UnityEngine;

public class ReplaceTrasform : MonoBehaviour {
	
	public bool OnEnable_;
	public bool OnDisable_;
	public bool OnStart_;
	public bool OnAwake_;
	
	public Transform Target;
	public Transform Replacement;
	
	void Awake() {
		if(OnAwake_) {
			ReplaceTrans();
		}
	}
	
	void Start() {
		if(OnStart_) {
			ReplaceTrans();
		}
	}
	
	void OnEnable() {
		if(OnEnable_) {
			ReplaceTrans();
		}
	}
	
	void OnDisable() {
		if(OnDisable_) {
			ReplaceTrans();
		}
	}
	
	void ReplaceTrans() {
		
		Debug.LogWarning("replaced");
		
		// Only position and rotation are copied; scale and parent stay as they are.
		Replacement.position = Target.position;
		Replacement.rotation = Target.rotation;
	}
}
