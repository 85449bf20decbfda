// Stand-in for the Unity engine (UnityEngine.dll): position, rotation and scale of a GameObject in a hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> m_children = new List<Transform>();
		private Transform m_parent;
		private Vector3 m_localPosition;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = Vector3.one;

		internal Transform()
		{
		}

		internal Transform[] Children { get { return m_children.ToArray(); } }

		internal Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = m_parent == null ? Vector3.one : m_parent.lossyScale;
				m_localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
				gameObject.RefreshHierarchy();
			}
		}

		internal void SetParent(Transform a_parent)
		{
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = a_parent;
			if (m_parent != null)
			{
				m_parent.m_children.Add(this);
			}
		}

		public int childCount { get { return m_children.Count; } }

		/// <summary>
		/// A child index out of range throws the list's ArgumentOutOfRangeException in this stub,
		/// unlike Unity, which throws a UnityException.
		/// </summary>
		public Transform GetChild(int a_index)
		{
			return m_children[a_index];
		}

		public Transform FindChild(string a_name)
		{
			Transform found = this;
			foreach (string part in a_name.Split('/'))
			{
				found = found.m_children.Find(a_child => a_child.name == part);
				if (found == null)
				{
					return null;
				}
			}
			return found;
		}

		/// <summary>
		/// Enumerates a copy of the children taken when the loop starts, so reparenting a child
		/// during the loop skips none, unlike Unity, whose enumerator reads the live children by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return m_parent == null ? local : m_parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 a_position)
		{
			Vector3 local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, a_position);
			return m_parent == null ? local : m_parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 a_position)
		{
			Vector3 local = Quaternion.Inverse(m_localRotation) * ((m_parent == null ? a_position : m_parent.InverseTransformPoint(a_position)) - m_localPosition);
			return new Vector3(local.x / m_localScale.x, local.y / m_localScale.y, local.z / m_localScale.z);
		}

		public Vector3 TransformDirection(Vector3 a_direction)
		{
			return rotation * a_direction;
		}

		public Vector3 InverseTransformDirection(Vector3 a_direction)
		{
			return Quaternion.Inverse(rotation) * a_direction;
		}

		public void LookAt(Transform a_target)
		{
			LookAt(a_target.position);
		}

		public void LookAt(Vector3 a_worldPosition)
		{
			Vector3 direction = a_worldPosition - position;
			if (direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}

		public void Rotate(Vector3 a_eulerAngles)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(a_eulerAngles);
		}

		public void Rotate(float a_x, float a_y, float a_z)
		{
			Rotate(new Vector3(a_x, a_y, a_z));
		}

		public void Translate(float a_x, float a_y, float a_z)
		{
			position = position + TransformDirection(new Vector3(a_x, a_y, a_z));
		}
	}
}
