/*
 * A one-off animation move (an escape or a minion's entrance) that lasts a fixed time; when it is
 * over the character's animator reports OnSpecialOneFinished.
 */
using UnityEngine;

public class SpecialMoveData : GenericAnimData
{
	public float duration = 1f;
}
