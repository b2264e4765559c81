/*
 * Marks an object that exposes the StateMachine it runs.
 */
namespace com.norronor
{
	public interface IStateable
	{
		StateMachine StateMachine
		{
			get;
		}
	}
}
