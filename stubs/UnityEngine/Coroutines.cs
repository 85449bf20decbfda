// Stand-in for the Unity engine (UnityEngine.dll): coroutines and the things they wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float a_seconds)
		{
			m_seconds = a_seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation()
		{
			allowSceneActivation = true;
		}

		public bool isDone { get; internal set; }
		/// <summary>
		/// Reads 0.9 until the host marks the load done and 1 after, with no values in between,
		/// unlike Unity, where progress climbs from 0 while the scene loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0.9f; } }
		public bool allowSceneActivation { get; set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		private static readonly List<Coroutine> s_all = new List<Coroutine>();
		private static int s_pass;

		private readonly MonoBehaviour m_owner;
		private readonly string m_methodName;
		private readonly Stack<IEnumerator> m_routines = new Stack<IEnumerator>();
		private object m_wait;
		private int m_waitFrame;
		private int m_waitPass;
		private float m_waitTime;
		private bool m_stopped;
		private bool m_done;

		internal Coroutine(MonoBehaviour a_owner, IEnumerator a_routine, string a_methodName)
		{
			m_owner = a_owner;
			m_methodName = a_methodName;
			m_routines.Push(a_routine);
			s_all.Add(this);
			Step();
		}

		private void Step()
		{
			while (m_routines.Count > 0)
			{
				IEnumerator routine = m_routines.Peek();
				bool moved;
				try
				{
					moved = routine.MoveNext();
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
					moved = false;
					m_routines.Clear();
				}
				if (m_stopped)
				{
					return;
				}
				if (!moved)
				{
					if (m_routines.Count > 0)
					{
						m_routines.Pop();
					}
					continue;
				}
				IEnumerator nested = routine.Current as IEnumerator;
				if (nested != null)
				{
					m_routines.Push(nested);
					continue;
				}
				m_wait = routine.Current;
				m_waitFrame = Time.frameCount;
				m_waitPass = s_pass;
				WaitForSeconds seconds = m_wait as WaitForSeconds;
				m_waitTime = seconds != null ? Time.time + seconds.m_seconds : 0f;
				return;
			}
			m_done = true;
			s_all.Remove(this);
			foreach (Coroutine waiting in s_all.ToArray())
			{
				if (waiting.m_wait == this && !waiting.m_stopped)
				{
					waiting.Step();
				}
			}
		}

		private bool IsReady(bool a_endOfFrame)
		{
			if (m_wait is WaitForEndOfFrame)
			{
				return a_endOfFrame;
			}
			if (a_endOfFrame || Time.frameCount <= m_waitFrame)
			{
				return false;
			}
			Coroutine coroutine = m_wait as Coroutine;
			AsyncOperation operation = m_wait as AsyncOperation;
			return coroutine != null ? coroutine.m_done : operation != null ? operation.isDone : Time.time >= m_waitTime;
		}

		internal static bool Waiting()
		{
			return s_all.Exists(a_coroutine => !a_coroutine.m_stopped && a_coroutine.m_wait is WaitForSeconds);
		}

		internal static void Run(bool a_endOfFrame)
		{
			int pass = ++s_pass;
			foreach (Coroutine coroutine in s_all.ToArray())
			{
				if (!coroutine.m_stopped && coroutine.m_waitPass < pass && coroutine.IsReady(a_endOfFrame))
				{
					coroutine.Step();
				}
			}
		}

		internal static void StopAll(MonoBehaviour a_owner, string a_methodName)
		{
			foreach (Coroutine coroutine in s_all.ToArray())
			{
				if ((ReferenceEquals(a_owner, null) || ReferenceEquals(coroutine.m_owner, a_owner)) && (a_methodName == null || coroutine.m_methodName == a_methodName))
				{
					coroutine.m_stopped = true;
					s_all.Remove(coroutine);
				}
			}
		}
	}
}
