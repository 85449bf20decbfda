// Stand-in for the Unity engine (UnityEngine.dll): an object in the scene that holds components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();
		private readonly Transform m_transform;
		private bool m_activeSelf = true;
		private int m_layer;
		internal bool m_asset;
		internal bool m_keepOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string a_name, params Type[] a_components)
		{
			name = a_name;
			s_all.Add(this);
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			foreach (Type type in a_components)
			{
				AddComponent(type);
			}
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public int layer
		{
			get { return m_layer; }
			// Stores any int, unlike Unity, which accepts only layers 0 to 31 and logs an error
			// otherwise.
			set { m_layer = value; }
		}

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool IsAsset
		{
			get { return m_transform.root.gameObject.m_asset; }
		}

		public void SetActive(bool a_value)
		{
			if (m_activeSelf != a_value)
			{
				m_activeSelf = a_value;
				RefreshHierarchy();
			}
		}

		internal void RefreshHierarchy()
		{
			foreach (Component component in m_components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.gameObject == this)
				{
					behaviour.Refresh();
				}
			}
			foreach (Transform child in m_transform.Children)
			{
				if (child.parent == m_transform)
				{
					child.gameObject.RefreshHierarchy();
				}
			}
		}

		public Component AddComponent(Type a_type)
		{
			Component component = (Component)Activator.CreateInstance(a_type, true);
			component.m_gameObject = this;
			m_components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				behaviour.Refresh();
			}
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type a_type)
		{
			foreach (Component component in m_components)
			{
				if (!component.m_destroyed && a_type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			List<Object> found = new List<Object>();
			Collect(typeof(T), found);
			return ToArray<T>(found);
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool a_includeInactive)
		{
			List<Object> found = new List<Object>();
			CollectInChildren(typeof(T), a_includeInactive, found);
			return ToArray<T>(found);
		}

		private static T[] ToArray<T>(List<Object> a_found)
		{
			T[] array = new T[a_found.Count];
			for (int i = 0; i < array.Length; ++i)
			{
				array[i] = (T)(object)a_found[i];
			}
			return array;
		}

		internal void Collect(Type a_type, List<Object> a_found)
		{
			if (a_type.IsInstanceOfType(this))
			{
				a_found.Add(this);
			}
			foreach (Component component in m_components)
			{
				if (!component.m_destroyed && a_type.IsInstanceOfType(component))
				{
					a_found.Add(component);
				}
			}
		}

		private void CollectInChildren(Type a_type, bool a_includeInactive, List<Object> a_found)
		{
			if (a_includeInactive || activeInHierarchy)
			{
				Collect(a_type, a_found);
				foreach (Transform child in m_transform.Children)
				{
					child.gameObject.CollectInChildren(a_type, a_includeInactive, a_found);
				}
			}
		}

		public void SendMessage(string a_methodName, object a_value)
		{
			SendMessage(a_methodName, a_value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string a_methodName, object a_value, SendMessageOptions a_options)
		{
			bool received = false;
			foreach (Component component in m_components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && !behaviour.m_destroyed && behaviour.Call(a_methodName, a_value, 1))
				{
					received = true;
				}
			}
			if (!received && a_options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + a_methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// Leaves the object as it is, unlike Unity, which poses it with the clip's values at
		/// a_time.
		/// </summary>
		public void SampleAnimation(AnimationClip a_clip, float a_time)
		{
		}

		internal void RemoveComponent(Component a_component)
		{
			MonoBehaviour behaviour = a_component as MonoBehaviour;
			if (behaviour != null)
			{
				behaviour.Destroyed();
			}
			a_component.m_destroyed = true;
			m_components.Remove(a_component);
		}

		/// <summary>
		/// As Unity does: OnDisable on the whole hierarchy before any OnDestroy, and a parent destroyed before its children.
		/// </summary>
		internal void DestroyHierarchy()
		{
			if (m_destroyed)
			{
				return;
			}
			DisableHierarchy();
			DestroyComponents();
			m_transform.SetParent(null);
		}

		private void DisableHierarchy()
		{
			foreach (Component component in m_components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null)
				{
					behaviour.Disable();
				}
			}
			foreach (Transform child in m_transform.Children)
			{
				child.gameObject.DisableHierarchy();
			}
		}

		private void DestroyComponents()
		{
			foreach (Component component in m_components.ToArray())
			{
				RemoveComponent(component);
			}
			foreach (Transform child in m_transform.Children)
			{
				child.gameObject.DestroyComponents();
			}
			m_destroyed = true;
			s_all.Remove(this);
		}
	}
}
