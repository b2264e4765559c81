/*
 * Caches the Animator hash of the named Base Layer state when enabled, exposed as AnimInt.
 */
using UnityEngine;

public class GenericAnimData : MoveData
{
	public float animSpeed;
	public string animName;
	
	private int animInt;
	public int AnimInt { get { return animInt; } }
	
	private void OnEnable()
	{
		animInt = Animator.StringToHash( "Base Layer." + animName );
	}
	
}
