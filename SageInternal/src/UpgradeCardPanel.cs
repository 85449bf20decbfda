using UnityEngine;

/// <summary>
/// Upgrade menu panel; its container holds the upgrade cards while the menu is open.
/// </summary>
public class UpgradeCardPanel : MonoBehaviour
{
	[SerializeField] private CardContainer m_container;

	public CardContainer Container { get { return m_container; } }
}
