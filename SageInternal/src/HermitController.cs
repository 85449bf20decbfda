/// <summary>
/// Boss controller holding a Targetable that outside code sets.
/// </summary>
public class HermitController : BossController
{
	private Targetable m_target;

	public Targetable Target
	{
		get { return m_target; }
		set { m_target = value; }
	}
}
