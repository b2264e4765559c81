/*
 * A state with an Id and enter, per-frame update and exit hooks.
 */
namespace com.norronor
{
	public interface IState
	{
		string Id
		{
			get;
		}

        void Enter();
        void Update();
        void Exit();
	}
}
