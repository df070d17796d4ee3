/*
 * Timer service keyed by string id. Timers are added and optionally started, listened to, started
 * and stopped, and a remote time reference is kept together with a dirty flag.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.MergeDragons{
	public interface ITimerManager: global::BrataRen.Framework.Services.IProvider, global::BrataRen.Framework.Services.IService{

		void AddTimer(TimerData i_timerData, bool i_start = false);
		TimerData GetTimer(String i_timerID);
		void RemoveTimer(String i_timerID);
		List<String> GetTimerIDList();
		/// <summary>
		/// Listeners receive the timer id, two double values and the current EnumTimerStatus.
		/// </summary>
		bool AddListener(string i_timerID, Action<string, double, double, EnumTimerStatus> i_listenerFunction);
		void RemoveListener(string i_timerID);
		void RemoveAllListeners();
		bool HasListener(string i_timerID);

		void StartTimer(string i_timerID);
		void StopTimer(string i_timerID);
		void UpdateRemoteTime();

		bool IsRemoteTimeDirty ();
		void MarkRemoteTimeDirty ();
		void MarkRemoteTimeClear ();

		double RemoteLastUpdatedTime { get; }
		DateTime RemoteLastUpdatedLocalTime { get; }
		double RemoteLocalTimeDelta { get; }
	}
}
