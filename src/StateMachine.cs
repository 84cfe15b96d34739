/*
 * Runs a finite-state machine whose states are T values. A transition happens when TriggerEvent
 * fires an E event, when a state's per-frame function returns another state, or when a state's
 * countdown runs out. States must be added before events or timers are attached to them, and
 * OnUpdate must be called each frame because the timers consume Time.deltaTime. TriggerEvent and
 * OnUpdate call the entered state's enter callback with the old state, the new state and the
 * event, passing default(E) when no event caused the move.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StateMachine<T, E>
{
	public delegate T StateFuncDelegate();
	public delegate void StateTriggerDelegate(T stateLeave, T stateEnter, E triggerEvent);

	/// <summary>
	/// Always re-arms the countdown after each timed jump, while Once drops back to No the first
	/// time the state is left by any route.
	/// </summary>
	private enum AutoNext{
		No,
		Always,
		Once
	}
	
	private class EventInfo
	{
		public T nextState;
		public StateTriggerDelegate eventTrigger;
	}

	private class StateInfo
	{
		public StateFuncDelegate onState;
		public StateTriggerDelegate enterState;

		public Dictionary<E, EventInfo> events;
		public AutoNext autoNextByTime;
		public float duration;
		/// <summary>
		/// Counts down while this state is current and is restored to duration whenever the state
		/// is left, so the next visit starts a full countdown.
		/// </summary>
		public float timeLeft;
		
		public T nextState;
	}
	
	private Dictionary<T, StateInfo> m_StateDict = new Dictionary<T, StateInfo>();
	
	protected T m_CurState;
	
	public StateMachine()
	{
	}

	public T curState{
		get{
			return m_CurState;
		}
	}

	public float leftTime{
		get{
			var state = m_StateDict[m_CurState];
			return state.timeLeft;
		}
	}

	public float duration{
		get{
			var state = m_StateDict[m_CurState];
			return state.duration;
		}
	}

	public T initState{
		set{
			// Sets the state without calling any enter callback. OnUpdate, TriggerEvent, leftTime
			// and duration all look this value up, so it must name an added state.
			m_CurState = value;
		}
	}

	public void SetCurState(T s, bool trigger = false)
	{
		// Switching to the current state does nothing. With trigger set, the target must already
		// be added or the lookup throws.
		if (s.Equals(curState))
			return;

		if (trigger) {
			StateInfo sinfo = m_StateDict [s];
			if (sinfo.enterState != null)
				sinfo.enterState (curState, s, default(E));
		}
		m_CurState = s;
	}
	
	public void AddState(T state, StateFuncDelegate func = null, StateTriggerDelegate enterFunc = null)
	{
		StateInfo info = new StateInfo();
		info.onState = func;
		info.enterState = enterFunc;
		info.events = new Dictionary<E, EventInfo>();
		info.autoNextByTime = AutoNext.No;
		
		m_StateDict.Add(state, info);
	}
	
	public void SetStateAutoNext(T state, T nextStateAuto, float duration)
	{
		StateInfo sInfo;
		if (m_StateDict.TryGetValue(state, out sInfo)){
			sInfo.autoNextByTime = AutoNext.Always;
			sInfo.timeLeft = sInfo.duration = duration;
			sInfo.nextState = nextStateAuto;
		}
	}

	public void SetStateAutoNextOnce(T state, T nextStateAuto, float duration)
	{
		StateInfo sInfo;
		if (m_StateDict.TryGetValue(state, out sInfo)){
			sInfo.autoNextByTime = AutoNext.Once;
			sInfo.timeLeft = sInfo.duration = duration;
			sInfo.nextState = nextStateAuto;
		}
	}

	public void AddEvent(T state, E e, T nextState, StateTriggerDelegate trigger = null)
	{
		StateInfo sInfo;
		if (m_StateDict.TryGetValue(state, out sInfo)){
			EventInfo eInfo = new EventInfo();
			eInfo.nextState = nextState;
			eInfo.eventTrigger = trigger;
			sInfo.events.Add(e, eInfo);
		}
	}
	
	public void RemoveEvent(T state, E e)
	{
		StateInfo sInfo;
		if (m_StateDict.TryGetValue(state, out sInfo)){
			sInfo.events.Remove(e);
		}
	}
	
	public bool TriggerEvent(E e)
	{
		StateInfo info = m_StateDict[m_CurState];
		
		EventInfo eInfo;
		if (info.events.TryGetValue(e, out eInfo)){

			info.timeLeft = info.duration;
			if (info.autoNextByTime == AutoNext.Once) {
				info.timeLeft = info.duration = 0;
				info.autoNextByTime = AutoNext.No;
			}

			// The target must already be added, or the lookup throws before m_CurState changes.
			// The enter callback runs while curState still reports the state being left.
			if (m_StateDict[eInfo.nextState].enterState != null)
				m_StateDict[eInfo.nextState].enterState(m_CurState, eInfo.nextState, e);
			m_CurState = eInfo.nextState;
			
			return true;
		}
		
		return false;
	}
	
	public void OnUpdate()
	{
		StateInfo info = m_StateDict[m_CurState];
		
		//执行状态
		T requestedState = m_CurState;
		if (info.onState!=null){
			requestedState = info.onState();
		}
		//看是否需要自动跳转
		if (info.autoNextByTime == AutoNext.Always || info.autoNextByTime == AutoNext.Once){
			info.timeLeft -= Time.deltaTime;
			// With duration 2 and 0.5 s frames, timeLeft goes 1.5, 1, 0.5, 0, so the fourth update
			// makes the jump. A timed jump beats the state that onState requested, which the early
			// return discards for this frame.
			if (info.timeLeft <= 0){
				//执行事件
				if (info.autoNextByTime == AutoNext.Always) {
					info.timeLeft = info.duration;
				} else if (info.autoNextByTime == AutoNext.Once) {
					info.timeLeft = info.duration = 0;
					info.autoNextByTime = AutoNext.No;
				}
				
				if (m_StateDict[info.nextState].enterState != null)
					m_StateDict[info.nextState].enterState(m_CurState, info.nextState, default(E));
				m_CurState = info.nextState;
				return;
			}
		}
		
		//检查状态是否发生变化
		if (!requestedState.Equals(m_CurState))
		{
			info.timeLeft = info.duration;
			if (info.autoNextByTime == AutoNext.Once) {
				info.timeLeft = info.duration = 0;
				info.autoNextByTime = AutoNext.No;
			}

			if (m_StateDict[requestedState].enterState != null)
				m_StateDict[requestedState].enterState(m_CurState, requestedState, default(E));
			m_CurState = requestedState;
		}
	}
}

/// <summary>
/// Same machine, with events identified by strings.
/// </summary>
class StateMachine<T> : StateMachine<T, string>
{

}
