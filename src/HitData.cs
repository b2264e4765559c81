/*
 * Hit settings asset that hashes its start and return animation names as Base Layer state paths on
 * enable, so AnimStartInt and AnimEndInt are ready without hashing at each use.
 */
using UnityEngine;

public class HitData : ScriptableObject
{
	public PlayerFightLogic.HitDirections hitDirection;
	public PlayerFightLogic.HitTypes hitType;
	public float animStartSpeed;
	public float animEndSpeed;
	public float freezeTime;
	public string startAnimName;
	public string returnAnimName;
	
	private int animStartInt;
	public int AnimStartInt { get { return animStartInt; } }
	
	private int animEndInt;
	public int AnimEndInt { get { return animEndInt; } }
	
	private void OnEnable()
	{
		animStartInt = Animator.StringToHash( "Base Layer." + startAnimName );
		animEndInt = Animator.StringToHash( "Base Layer." + returnAnimName );
	}
}
