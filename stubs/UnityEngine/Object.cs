// Stand-in for the Unity engine (UnityEngine.dll): the base of every engine object; a destroyed one equals null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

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
			get
			{
				Component component = this as Component;
				return component != null ? component.gameObject.name : m_name;
			}
			set
			{
				Component component = this as Component;
				if (component != null)
				{
					component.gameObject.name = value;
				}
				else
				{
					m_name = value;
				}
			}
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

		public static void DestroyImmediate(Object a_object, bool a_allowDestroyingAssets)
		{
			// The flag is ignored here, so an asset is destroyed whatever its value. Unity refuses
			// to destroy an asset unless the flag is true.
			DestroyImmediate(a_object);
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
			return source == null ? CloneAsset(a_original) : Instantiate(a_original, source.transform.position, source.transform.rotation);
		}

		public static Object Instantiate(Object a_original, Vector3 a_position, Quaternion a_rotation)
		{
			Component component = a_original as Component;
			GameObject source = component != null ? component.gameObject : a_original as GameObject;
			if (source == null)
			{
				return CloneAsset(a_original);
			}
			Dictionary<object, object> clones = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneHierarchy(source, clones);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = a_position;
			clone.transform.localRotation = a_rotation;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(clones))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, clones);
				}
			}
			clone.m_asset = false;
			clone.RefreshHierarchy();
			return (Object)clones[a_original];
		}

		private static Object CloneAsset(Object a_original)
		{
			Object clone = (Object)Activator.CreateInstance(a_original.GetType(), true);
			CopyFields(a_original, clone, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			clone.m_name = a_original.m_name + "(Clone)";
			return clone;
		}

		private static GameObject CloneHierarchy(GameObject a_source, Dictionary<object, object> a_clones)
		{
			GameObject clone = new GameObject(a_source.name);
			clone.m_asset = true;
			clone.SetActive(a_source.activeSelf);
			clone.layer = a_source.layer;
			clone.transform.localScale = a_source.transform.localScale;
			a_clones[a_source] = clone;
			a_clones[a_source.transform] = clone.transform;
			foreach (Component component in a_source.m_components)
			{
				if (!(component is Transform))
				{
					Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
					copy.m_gameObject = clone;
					clone.m_components.Add(copy);
					a_clones[component] = copy;
				}
			}
			foreach (Transform child in a_source.transform.Children)
			{
				Transform copy = CloneHierarchy(child.gameObject, a_clones).transform;
				copy.SetParent(clone.transform);
				copy.localPosition = child.localPosition;
				copy.localRotation = child.localRotation;
				copy.gameObject.m_asset = false;
			}
			return clone;
		}

		private static void CopyFields(object a_source, object a_target, Dictionary<object, object> a_clones)
		{
			for (Type type = a_source.GetType(); type != typeof(Component) && type != typeof(Object) && type != null; type = type.BaseType)
			{
				if (type == typeof(MonoBehaviour))
				{
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(field))
					{
						field.SetValue(a_target, Remap(field.GetValue(a_source), field.GetValue(a_target), a_clones));
					}
				}
			}
		}

		/// <summary>
		/// Unity copies only the fields it serializes: public or [SerializeField], not [NonSerialized] or readonly, of a
		/// type it can serialize. Every other field of a clone keeps what its constructor gave it.
		/// </summary>
		private static bool IsSerialized(FieldInfo a_field)
		{
			return (a_field.IsPublic || a_field.IsDefined(typeof(SerializeField), false)) && !a_field.IsDefined(typeof(NonSerializedAttribute), false) && !a_field.IsInitOnly && IsSerializable(a_field.FieldType, true);
		}

		/// <summary>
		/// Primitives, enums, strings, engine objects, the engine's structs, [Serializable] classes and structs of the
		/// game (not abstract or generic), and one-dimensional arrays and lists of them. Not dictionaries, queues,
		/// delegates, interfaces or object.
		/// </summary>
		private static bool IsSerializable(Type a_type, bool a_collection)
		{
			Type element = a_type.IsArray && a_type.GetArrayRank() == 1 ? a_type.GetElementType() : a_type.IsGenericType && a_type.GetGenericTypeDefinition() == typeof(List<>) ? a_type.GetGenericArguments()[0] : null;
			if (element != null)
			{
				return a_collection && IsSerializable(element, false);
			}
			if (a_type.IsPrimitive || a_type.IsEnum || a_type == typeof(string) || typeof(Object).IsAssignableFrom(a_type) || a_type.IsValueType && a_type.Namespace == "UnityEngine")
			{
				return true;
			}
			return a_type.IsDefined(typeof(SerializableAttribute), false) && !a_type.IsAbstract && !a_type.IsGenericType && !a_type.IsArray && (a_type.Namespace == null || !a_type.Namespace.StartsWith("System"));
		}

		/// <summary>
		/// A clone's value for a_value; a serialized object goes into a_existing, the one the clone's constructor
		/// made, where there is one of its type.
		/// </summary>
		private static object Remap(object a_value, object a_existing, Dictionary<object, object> a_clones)
		{
			// A null reference to a serializable class stays null in the clone. Unity's
			// serialization has no null for such classes and gives the clone a new instance
			// instead.
			if (a_value == null || a_value is string || a_value.GetType().IsValueType)
			{
				return a_value;
			}
			object clone;
			if (a_clones.TryGetValue(a_value, out clone) || a_value is Object)
			{
				return clone ?? a_value;
			}
			// The copy is made from the value's own runtime type, so a field that holds a subclass
			// instance gets a subclass copy. Unity serializes by the field's declared type, so the
			// copy would be of that declared type.
			Type type = a_value.GetType();
			Array array = a_value as Array;
			if (array != null && (type.GetElementType().IsValueType || array.Rank != 1))
			{
				return array.Clone();
			}
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				a_clones[a_value] = copy;
				for (int i = 0; i < array.Length; ++i)
				{
					copy.SetValue(Remap(array.GetValue(i), null, a_clones), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				a_clones[a_value] = copy;
				foreach (object item in (IList)a_value)
				{
					copy.Add(Remap(item, null, a_clones));
				}
				return copy;
			}
			if (IsSerializable(type, false))
			{
				ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				object copy = a_existing != null && a_existing != a_value && a_existing.GetType() == type ? a_existing : constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
				// Recording the copy before its fields are filled keeps two fields that share one
				// object sharing one copy, and lets cycles close. Unity does not share plain
				// serializable objects; each field gets its own copy.
				a_clones[a_value] = copy;
				CopyFields(a_value, copy, a_clones);
				return copy;
			}
			return a_value;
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
