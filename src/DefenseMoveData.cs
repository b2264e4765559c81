/*
 * Holds tuning for a defensive move: start, loop and end animation speeds and names, loop duration
 * bounds, an evade direction and an optional counter move. OnEnable hashes each name under the
 * "Base Layer." prefix for the read-only Int properties.
 */
using UnityEngine;

public class DefenseMoveData : MoveData {

	public float animStartSpeed;
	public float animLoopSpeed;
	public float animEndSpeed;
	public float minLoopDuration;
	public float maxLoopDuration;
	public Character.EvadeDirections evadeDir;
	public string startAnimName;
	public string loopAnimName;
	public string endAnimName;
	public MoveData counterMoveData = null;

	/// <summary>
	/// These stay 0 until OnEnable has run.
	/// </summary>
	int animStartInt = 0;
	int animLoopInt = 0;
	int animEndInt = 0;

	public DefenseMoveData(){}

	public int AnimStartInt 
	{
		get { return animStartInt; }
	}

	public int AnimLoopInt 
	{
		get { return animLoopInt; }
	}

	public int AnimEndInt 
	{
		get { return animEndInt; }
	}

	void OnEnable()
	{
		animStartInt = Animator.StringToHash("Base Layer." + startAnimName);
		animLoopInt = Animator.StringToHash("Base Layer." + loopAnimName);
		animEndInt = Animator.StringToHash("Base Layer." + endAnimName);
	}
}
