// Stand-in for the Unity engine (UnityEngine.dll): the attributes the game's scripts carry.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;

		public RequireComponent(Type a_requiredComponent)
		{
			m_Type0 = a_requiredComponent;
		}

		public RequireComponent(Type a_requiredComponent, Type a_requiredComponent2)
		{
			m_Type0 = a_requiredComponent;
			m_Type1 = a_requiredComponent2;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is dropped.
		/// </summary>
		public AddComponentMenu(string a_menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}

namespace UnityEngine.Serialization
{
	/// <summary>
	/// Takes no old name here, unlike Unity, whose constructor takes the field's former name.
	/// </summary>
	public class FormerlySerializedAsAttribute : Attribute
	{
	}
}
