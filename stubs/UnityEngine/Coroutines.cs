// Stand-in for the Unity engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds (game time), WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float a_Seconds) { m_Seconds = a_Seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done = true;
		public bool isDone { get { return m_Done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		readonly IEnumerator m_Routine;
		internal bool m_Done;
		internal bool m_EndOfFrame;
		object m_Wait;
		double m_WaitUntil;
		int m_WaitFrame;
		Coroutine m_Parent;

		internal Coroutine(MonoBehaviour a_Owner, IEnumerator a_Routine)
		{
			m_Owner = a_Owner;
			m_Routine = a_Routine;
		}

		internal bool Ready
		{
			get
			{
				if (m_Wait is Coroutine)
					return ((Coroutine)m_Wait).m_Done;
				if (m_Wait is WaitForSeconds)
					return Time.s_Time >= m_WaitUntil;
				if (m_Wait is WWW)
				{
					((WWW)m_Wait).WaitAFrame();
					return ((WWW)m_Wait).isDone;
				}
				if (m_Wait is AsyncOperation)
					return ((AsyncOperation)m_Wait).isDone;
				return Time.s_FrameCount >= m_WaitFrame;
			}
		}

		internal void Advance()
		{
			if (m_Done)
				return;
			if (m_Owner.m_Destroyed || m_Owner.m_GameObject == null || !m_Owner.m_GameObject.IsLive)
			{
				Finish();
				return;
			}
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				Finish();
				return;
			}
			object y = m_Routine.Current;
			m_Wait = y;
			m_EndOfFrame = y is WaitForEndOfFrame;
			m_WaitFrame = Time.s_FrameCount + 1;
			if (y is WaitForSeconds)
				m_WaitUntil = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
			else if (y is IEnumerator)
				m_Wait = m_Owner.StartCoroutine((IEnumerator)y);
			Coroutine nested = m_Wait as Coroutine;
			if (nested != null)
			{
				if (nested.m_Done)
					m_Wait = null;
				else
					nested.m_Parent = this;
			}
		}

		void Finish()
		{
			if (m_Done)
				return;
			m_Done = true;
			World.s_Coroutines.Remove(this);
			if (m_Parent != null && ReferenceEquals(m_Parent.m_Wait, this))
				m_Parent.Advance();
		}

		internal void Kill()
		{
			m_Done = true;
			World.s_Coroutines.Remove(this);
		}
	}
}
