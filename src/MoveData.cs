/*
 * Base asset of every move a character plays (attacks, defenses, plain animations). It carries the
 * health damage the move deals when it lands, the status (poison, curse) a landed blow gives the
 * player, and an optional custom sound played when the move starts.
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
	public GameplaysManager.PlayerStatusChanges statusChange = GameplaysManager.PlayerStatusChanges.normal;
	public CustomSoundData customSound;
}
