// Stand-in for the Unity engine (UnityEngine.dll): a script component whose messages are found by name and called in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		private class Invocation
		{
			public MonoBehaviour m_owner;
			public string m_methodName;
			public float m_time;
		}

		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly List<Invocation> s_invocations = new List<Invocation>();
		internal static readonly List<MonoBehaviour> s_running = new List<MonoBehaviour>();

		private bool m_awoken;
		private bool m_started;
		private bool m_active;
		private bool m_running;

		internal static MethodInfo FindMethod(Type a_type, string a_name, int a_maxParameters)
		{
			Dictionary<string, MethodInfo> methods;
			if (!s_methods.TryGetValue(a_type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				s_methods[a_type] = methods;
			}
			MethodInfo found;
			string key = a_name + "/" + a_maxParameters;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type type = a_type; found == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.Name == a_name && method.GetParameters().Length <= a_maxParameters)
						{
							found = method;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		internal bool Call(string a_methodName, object a_value = null, int a_maxParameters = 0)
		{
			MethodInfo method = FindMethod(GetType(), a_methodName, a_maxParameters);
			if (method == null)
			{
				return false;
			}
			try
			{
				IEnumerator routine = method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { a_value }) as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogException(exception.InnerException);
			}
			return true;
		}

		internal void Refresh()
		{
			if (m_destroyed)
			{
				return;
			}
			bool active = !gameObject.IsAsset && gameObject.activeInHierarchy;
			if (active && !m_awoken)
			{
				if (Host.s_loading > 0)
				{
					return;
				}
				m_awoken = true;
				Call("Awake");
				if (m_destroyed)
				{
					return;
				}
				active = !gameObject.IsAsset && gameObject.activeInHierarchy;
			}
			if (m_active && !active)
			{
				Coroutine.StopAll(this, null);
			}
			m_active = active;
			bool running = active && enabled;
			if (running != m_running)
			{
				m_running = running;
				if (running)
				{
					s_running.Add(this);
					Call("OnEnable");
				}
				else
				{
					s_running.Remove(this);
					Call("OnDisable");
				}
			}
		}

		internal void Disable()
		{
			if (m_running)
			{
				m_running = false;
				s_running.Remove(this);
				Call("OnDisable");
			}
		}

		internal void Destroyed()
		{
			Disable();
			if (m_awoken)
			{
				Call("OnDestroy");
			}
			m_destroyed = true;
			Coroutine.StopAll(this, null);
			s_invocations.RemoveAll(a_invocation => ReferenceEquals(a_invocation.m_owner, this));
		}

		public void CancelInvoke(string a_methodName)
		{
			s_invocations.RemoveAll(a_invocation => ReferenceEquals(a_invocation.m_owner, this) && a_invocation.m_methodName == a_methodName);
		}

		internal static void RunStarts()
		{
			foreach (MonoBehaviour behaviour in s_running.ToArray())
			{
				if (behaviour.m_running && !behaviour.m_started)
				{
					behaviour.m_started = true;
					behaviour.Call("Start");
				}
			}
		}

		internal static void RunMessage(string a_methodName)
		{
			foreach (MonoBehaviour behaviour in s_running.ToArray())
			{
				if (behaviour.m_running && behaviour.m_started)
				{
					behaviour.Call(a_methodName);
				}
			}
		}

		internal static void RunInvocations()
		{
			foreach (Invocation invocation in s_invocations.ToArray())
			{
				if (invocation.m_time <= Time.time && s_invocations.Remove(invocation))
				{
					invocation.m_owner.Call(invocation.m_methodName);
				}
			}
		}

		internal static void Clear()
		{
			s_running.Clear();
			s_invocations.Clear();
		}

		public Coroutine StartCoroutine(IEnumerator a_routine)
		{
			return StartCoroutine(a_routine, null);
		}

		public Coroutine StartCoroutine(string a_methodName)
		{
			MethodInfo method = FindMethod(GetType(), a_methodName, 0);
			return StartCoroutine((IEnumerator)method.Invoke(this, null), a_methodName);
		}

		private Coroutine StartCoroutine(IEnumerator a_routine, string a_methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return new Coroutine(this, a_routine, a_methodName);
		}

		public void StopCoroutine(string a_methodName)
		{
			Coroutine.StopAll(this, a_methodName);
		}

		public void StopAllCoroutines()
		{
			Coroutine.StopAll(this, null);
		}

		/// <summary>
		/// A name that matches no method is dropped without a message when it comes due, because
		/// Call just returns false. Unity logs that the method couldn't be called.
		/// </summary>
		public void Invoke(string a_methodName, float a_time)
		{
			s_invocations.Add(new Invocation { m_owner = this, m_methodName = a_methodName, m_time = Time.time + a_time });
		}

		public void CancelInvoke()
		{
			s_invocations.RemoveAll(a_invocation => ReferenceEquals(a_invocation.m_owner, this));
		}

		public bool IsInvoking(string a_methodName)
		{
			return s_invocations.Exists(a_invocation => ReferenceEquals(a_invocation.m_owner, this) && a_invocation.m_methodName == a_methodName);
		}
	}
}
