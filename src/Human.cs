/*
 * Declaration only, for AmuletOfRestoration.Update (dead code): a fighter of the unused battle
 * framework, with its health and the transform of its main character.
 */
using UnityEngine;

public class Human
{
	public class Motion
	{
		public MotionCharacter MainCharacter;
	}

	public class MotionCharacter
	{
		public Transform ThisTransform;
	}

	public int HealthNow;
	public int HealthMax;
	public Motion myMotion;

	public bool IsDead()
	{
		return HealthNow <= 0;
	}
}
