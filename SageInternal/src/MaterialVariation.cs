using UnityEngine;

/// <summary>
/// This script is assigned on a piece of geometry, and assigns a randomly choosen material from the specified array when the scene starts
/// </summary>
public class MaterialVariation : MonoBehaviour
{
	[System.Serializable]
	public class MaterialGroup
	{
		public Material[] Materials;
	}

	[SerializeField]
	private MaterialGroup[] m_materialGroups;

	private void Start()
	{
		// Every renderer slot is replaced by one randomly chosen group, so each group should cover
		// all slots.
		int groupIndex = UnityEngine.Random.Range(0, m_materialGroups.Length);
		MaterialGroup materialGroup = m_materialGroups[groupIndex];
		base.renderer.sharedMaterials = materialGroup.Materials;
	}
}
