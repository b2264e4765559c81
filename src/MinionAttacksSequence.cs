/*
 * The cycle of minion interventions a MinionFightDirector walks through during a fight.
 */
using System;

[Serializable]
public class MinionAttacksSequence
{
	public GameplaysManager.MinionAttackTypes[] attacks;
}
