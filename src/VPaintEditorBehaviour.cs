/*
 * Hides its GameObject from the Hierarchy whenever enabled, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VPaintEditorBehaviour : MonoBehaviour 
{
	//------------------------------------------------------//
	
	public void OnEnable()
	{
		gameObject.hideFlags = HideFlags.HideInHierarchy;
	}
	
	
}
