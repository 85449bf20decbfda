/*
 * Holds the settings of one reflect move, chosen by PlayerCombat.GetNextReflect from the nearest
 * Direction. Ties go to the least recently used move, tracked by Use.
 */
using UnityEngine;

public class PlayerCombatReflect : MonoBehaviour
{
	[SerializeField] private CombatSource m_combatSource;
	[SerializeField] private float m_direction;
	[SerializeField] private string m_animation;
	[SerializeField] private int m_turnStartFrame;
	[SerializeField] private int m_turnFrames = 1;

	/// <summary>
	/// Starts at float.MinValue, so a reflect that was never used wins any tie against a used one.
	/// </summary>
	private float m_lastUseTime = float.MinValue;

	public CombatSource CombatSource { get { return m_combatSource; } }
	public float Direction { get { return m_direction; } }
	public float LastUseTime { get { return m_lastUseTime; } }
	public string Animation { get { return m_animation; } }
	public int TurnStartFrame { get { return m_turnStartFrame; } }
	public int TurnFrames { get { return m_turnFrames; } }

	public void Use()
	{
		m_lastUseTime = Time.time;
	}
}
