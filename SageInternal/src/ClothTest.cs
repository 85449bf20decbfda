/*
 * Test behaviour with an on-screen button that spawns copies of a model under the spawn transform.
 * Each copy plays a run animation and is placed in a grid.
 */
using UnityEngine;

public class ClothTest : MonoBehaviour
{
	[SerializeField]
	private Model m_model;

	[SerializeField]
	private Transform m_spawnTransform;

	[SerializeField]
	private int m_columnCount;

	[SerializeField]
	private float m_spacing;

	private int m_modelCount;

	private Transform SpawnTransform
	{
		get
		{
			return m_spawnTransform != null ? m_spawnTransform : transform;
		}
	}

	private void InstantiateController()
	{
		Model model = Model.Create(m_model, SpawnTransform);

		model.GetComponentInChildren<Animation>().Play("1hws_run");
		// The grid slot comes from the spawn count: column is count % m_columnCount and row is
		// count / m_columnCount. For example, count 5 with 3 columns gives x = 2 * spacing and z =
		// 1. m_columnCount must be non-zero.
		model.transform.localPosition = new Vector3(m_spacing * (m_modelCount % m_columnCount), 0, m_modelCount / m_columnCount);

		++m_modelCount;
	}

	private void OnGUI()
	{
		if (GUI.Button(new Rect(Screen.width - 200, 0, 100, 40), "Spawn (" + m_modelCount + ")"))
		{
			InstantiateController();
		}
	}
}
