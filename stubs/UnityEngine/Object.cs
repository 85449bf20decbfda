// Stand-in for the Unity engine (UnityEngine.dll): the base of every engine object; a destroyed one equals null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId;

		private string m_name = "";
		private int m_id = ++s_nextId;
		internal bool m_destroyed;

		public string name
		{
			get { Component component = this as Component; return component != null ? component.gameObject.name : m_name; }
			set { Component component = this as Component; if (component != null) { component.gameObject.name = value; } else { m_name = value; } }
		}

		public int GetInstanceID()
		{
			return m_id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal static bool IsNull(Object a_object)
		{
			return ReferenceEquals(a_object, null) || a_object.m_destroyed;
		}

		public static bool operator ==(Object a_lhs, Object a_rhs)
		{
			bool lhsNull = IsNull(a_lhs);
			bool rhsNull = IsNull(a_rhs);
			return lhsNull || rhsNull ? lhsNull && rhsNull : ReferenceEquals(a_lhs, a_rhs);
		}

		public static bool operator !=(Object a_lhs, Object a_rhs)
		{
			return !(a_lhs == a_rhs);
		}

		public static implicit operator bool(Object a_object)
		{
			return !IsNull(a_object);
		}

		public static void Destroy(Object a_object)
		{
			Destroy(a_object, 0f);
		}

		public static void Destroy(Object a_object, float a_time)
		{
			if (!IsNull(a_object))
			{
				Host.ScheduleDestroy(a_object, Time.time + a_time);
			}
		}

		public static void DestroyImmediate(Object a_object)
		{
			if (IsNull(a_object))
			{
				return;
			}
			GameObject gameObject = a_object as GameObject;
			Component component = a_object as Component;
			if (gameObject != null)
			{
				gameObject.DestroyHierarchy();
			}
			else if (component != null)
			{
				component.gameObject.RemoveComponent(component);
			}
			else
			{
				a_object.m_destroyed = true;
			}
		}

		public static Object Instantiate(Object a_original)
		{
			Component component = a_original as Component;
			GameObject source = component != null ? component.gameObject : a_original as GameObject;
			if (source == null)
			{
				Object copy = (Object)a_original.MemberwiseClone();
				copy.m_id = ++s_nextId;
				copy.m_name = a_original.m_name + "(Clone)";
				return copy;
			}
			GameObject clone = Cloner.Clone(source);
			return component != null ? clone.m_components[source.m_components.IndexOf(component)] : (Object)clone;
		}

		public static Object Instantiate(Object a_original, Vector3 a_position, Quaternion a_rotation)
		{
			Component component = a_original as Component;
			GameObject source = component != null ? component.gameObject : a_original as GameObject;
			if (source == null)
			{
				return Instantiate(a_original);
			}
			GameObject clone = Cloner.Clone(source, a_position, a_rotation);
			return component != null ? clone.m_components[source.m_components.IndexOf(component)] : (Object)clone;
		}

		public static void DontDestroyOnLoad(Object a_object)
		{
			Component component = a_object as Component;
			GameObject gameObject = component != null ? component.gameObject : a_object as GameObject;
			if (gameObject != null)
			{
				gameObject.transform.root.gameObject.m_keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type a_type)
		{
			Object[] found = FindObjectsOfType(a_type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type a_type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject gameObject in GameObject.s_all)
			{
				if (!gameObject.IsAsset && gameObject.activeInHierarchy)
				{
					gameObject.Collect(a_type, found);
				}
			}
			return ToArray(found, a_type);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		internal static Object[] ToArray(List<Object> a_found, Type a_type)
		{
			Object[] array = (Object[])Array.CreateInstance(a_type, a_found.Count);
			a_found.CopyTo(array);
			return array;
		}
	}
}
