/*
 * While applied, each chosen encounter choice of the configured chance type fires the trigger and
 * adds m_gold to the player's gold; a negative m_gold reduces it.
 */
using UnityEngine;

public class AdjustGoldOnChoiceMetaModifier : MetaModifier
{
	[SerializeField]
	private ChanceType m_chanceType;
	[SerializeField]
	private int m_gold;

	public override void Apply()
	{
		EncounterEvent.OnChoiceChosenEvent += new EncounterEvent.OnChoiceChosenHandler(OnChoiceChosen);
	}

	public override void Revert()
	{
		EncounterEvent.OnChoiceChosenEvent -= new EncounterEvent.OnChoiceChosenHandler(OnChoiceChosen);
	}

    private void OnChoiceChosen(ChanceType a_chanceType)
    {
        if (a_chanceType == m_chanceType)
        {
            OnTrigger();
            Player.Instance.Gold += m_gold;
        }
    }
}
