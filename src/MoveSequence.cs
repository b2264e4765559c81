/*
 * An ordered list of moves a beast plays during a battle slice, with the pause between two moves.
 */
using System;

[Serializable]
public class MoveSequence
{
	public MoveData[] moves;
	public float delayBetweenMoves = 1.5f;
}
