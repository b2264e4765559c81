/*
 * A finite-state machine kept by value inside its owner (never constructed: the owner's field is
 * usable as is, and the state table is made on the first AddState). Each state has enter, exec and
 * exit callbacks, each called with the target and the current TotalTime of timeSource. Setting
 * State runs the old state's exit and then the new state's enter, even when the value does not
 * change and also for the very first state (whatever its value). Update runs the current state's
 * exec; that callback may itself set State.
 */
using System.Collections.Generic;

namespace SBS.Core
{
	public struct FSMObject<TTarget, TState>
	{
		class StateFuncs
		{
			public System.Action<TTarget, float> enter;
			public System.Action<TTarget, float> exec;
			public System.Action<TTarget, float> exit;
		}

		public TimeSource timeSource;
		public TTarget target;

		Dictionary<TState, StateFuncs> states;
		TState state;
		bool hasState;

		public void AddState(TState eState, System.Action<TTarget, float> enter, System.Action<TTarget, float> exec, System.Action<TTarget, float> exit)
		{
			if (states == null)
			{
				states = new Dictionary<TState, StateFuncs>();
			}
			StateFuncs kFuncs = new StateFuncs();
			kFuncs.enter = enter;
			kFuncs.exec = exec;
			kFuncs.exit = exit;
			states[eState] = kFuncs;
		}

		public TState State
		{
			get { return state; }
			set
			{
				if (hasState)
				{
					states[state].exit(target, timeSource.TotalTime);
				}
				state = value;
				hasState = true;
				states[state].enter(target, timeSource.TotalTime);
			}
		}

		public void Update()
		{
			if (hasState)
			{
				states[state].exec(target, timeSource.TotalTime);
			}
		}
	}
}
