// Stand-in for Unity: coroutines and the yield instructions they wait on, stepped by the player loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		bool m_Done;
		int m_ResumeFrame;
		float m_ResumeTime;
		bool m_EndOfFrame;
		Coroutine m_WaitingFor;
		CustomYieldInstruction m_Custom;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}

		internal bool IsReady(bool endOfFrame)
		{
			if (m_Done || m_WaitingFor != null)
				return false;
			if (m_EndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (m_Custom != null)
				return !m_Custom.keepWaiting;
			return Time.frameCount >= m_ResumeFrame && Time.time >= m_ResumeTime;
		}

		internal void MoveNext()
		{
			m_EndOfFrame = false;
			m_Custom = null;
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (m_Done)
				return;
			if (!more)
			{
				Finish();
				return;
			}
			object current = m_Routine.Current;
			m_ResumeFrame = Time.frameCount + 1;
			m_ResumeTime = 0f;
			if (current is WaitForSeconds wait)
				m_ResumeTime = Time.time + wait.m_Seconds;
			else if (current is WaitForEndOfFrame)
				m_EndOfFrame = true;
			else if (current is CustomYieldInstruction custom)
				m_Custom = custom;
			else if (current is Coroutine other)
				WaitFor(other);
			else if (current is IEnumerator nested)
				WaitFor(m_Owner.StartCoroutine(nested));
		}

		void WaitFor(Coroutine other)
		{
			if (other == null || other.m_Done)
				return;
			m_WaitingFor = other;
			other.m_Waiters.Add(this);
		}

		void Finish()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
			foreach (Coroutine waiter in m_Waiters.ToArray())
			{
				waiter.m_WaitingFor = null;
				if (!waiter.m_Done)
					waiter.MoveNext();
			}
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}
	}
}
