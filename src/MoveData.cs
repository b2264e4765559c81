/*
 * Base asset of every move a character plays (attacks, defenses, plain animations). It carries the
 * health damage the move deals when it lands and an optional custom sound played when the move
 * starts.
 */
using System;
using UnityEngine;

public class MoveData : ScriptableObject
{
	[Serializable]
	public class CustomSoundData
	{
		public AudioClip audioclip;
		public float volume = 1f;
	}

	public int damage;
	public CustomSoundData customSound;
}
