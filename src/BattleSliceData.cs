/*
 * One slice (stage) of a battle: where the player, the beast and the camera stand, the beast's
 * move sequences, and when the slice ends: the condition and its value (a count, an amount or a
 * health percentage), and the cutscene that then plays and moves the battle to the next slice.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleSliceData
{
	public Transform beastPosTr;
	public Transform playerPosTr;
	public Transform cameraTr;
	public MoveSequence[] moveSequences;
	public GameplaysManager.GameplayChangeConditions changeCondition = GameplaysManager.GameplayChangeConditions.Other;
	public float changeValue;
	public Cutscene changeCutscene;
}
