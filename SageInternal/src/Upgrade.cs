using UnityEngine;

/// <summary>
/// One upgrade an upgrade card grants; a combat upgrade is optional.
/// </summary>
public class Upgrade : MonoBehaviour
{
	[SerializeField] private CombatUpgrade m_combatUpgrade;

	public CombatUpgrade CombatUpgrade { get { return m_combatUpgrade; } }
}
