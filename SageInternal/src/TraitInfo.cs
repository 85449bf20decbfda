/*
 * Holds a trait's name and tutorial dialogue prefab, and persists in PlayerPrefs whether that
 * trait's tutorial has been seen.
 */
using UnityEngine;


public class TraitInfo : MonoBehaviour
{
    [SerializeField] private string m_name;
	public string Name
	{
		get
		{
			return m_name;
		}
	}

	[SerializeField] private TraitTutorialDialogue m_dialoguePrefab;
	public TraitTutorialDialogue DialoguePrefab
	{
		get
		{
			return m_dialoguePrefab;
		}
	}

	[SerializeField] private string m_tutorialId;
	public bool Seen
	{
		get
		{
			// If the key is missing, this reads as false. Setting false writes 0 rather than
			// deleting the key.
			if (PlayerPrefs.HasKey(m_tutorialId) && PlayerPrefs.GetInt(m_tutorialId) == 1)
			{
				return true;
			}

			return false;
		}

		set
		{
			PlayerPrefs.SetInt(m_tutorialId, value ? 1 : 0);
		}
	}
}
