// Stand-in for the Unity engine (UnityEngine.dll): CharacterJoint, keeps its values.
namespace UnityEngine
{
	public class CharacterJoint : Joint
	{
		/// <summary>
		/// The limits start as zeroed structs, unlike Unity, which gives a new joint nonzero twist
		/// and swing limits.
		/// </summary>
		[SerializeField] private SoftJointLimit m_lowTwistLimit;
		[SerializeField] private SoftJointLimit m_highTwistLimit;
		[SerializeField] private SoftJointLimit m_swing1Limit;
		[SerializeField] private SoftJointLimit m_swing2Limit;
		[SerializeField] private JointDrive m_rotationDrive;
		[SerializeField] private Vector3 m_swingAxis = Vector3.up;
		[SerializeField] private Vector3 m_targetAngularVelocity;
		[SerializeField] private Quaternion m_targetRotation = Quaternion.identity;

		public SoftJointLimit lowTwistLimit { get { return m_lowTwistLimit; } set { m_lowTwistLimit = value; } }
		public SoftJointLimit highTwistLimit { get { return m_highTwistLimit; } set { m_highTwistLimit = value; } }
		public SoftJointLimit swing1Limit { get { return m_swing1Limit; } set { m_swing1Limit = value; } }
		public SoftJointLimit swing2Limit { get { return m_swing2Limit; } set { m_swing2Limit = value; } }
		public JointDrive rotationDrive { get { return m_rotationDrive; } set { m_rotationDrive = value; } }
		public Vector3 swingAxis { get { return m_swingAxis; } set { m_swingAxis = value; } }
		public Vector3 targetAngularVelocity { get { return m_targetAngularVelocity; } set { m_targetAngularVelocity = value; } }
		public Quaternion targetRotation { get { return m_targetRotation; } set { m_targetRotation = value; } }
	}
}
