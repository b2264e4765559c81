/*
 * The state machine an IStateable object exposes. Nothing in the game implements IStateable or
 * reads the machine, so it has no members yet.
 */
namespace com.norronor
{
	public class StateMachine
	{
	}
}
