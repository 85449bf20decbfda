/*
 * Before each combat, may pull one Ratman monster from the monster deck into the encounter
 * container, with odds that grow with the player's food.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class HungryRatsMetaModifier : MetaModifier
{
    [SerializeField]
    private float m_chanceFromFoodRatio = 0.02f;

    public override void Apply()
    {
        CombatEventResult.OnPrepareCombat.Add(OnPrepareCombat);
    }

    public override void Revert()
    {
        CombatEventResult.OnPrepareCombat.Remove(OnPrepareCombat);
    }

    private IEnumerator OnPrepareCombat(CombatEventResult a_result)
    {
        // Food 30 at 0.02 gives a 0.6 chance; at 50 food or more the chance reaches 1 and the roll
        // is skipped.
        float chance = Player.Instance.Food * m_chanceFromFoodRatio;
        if (chance >= 1 || chance > Random.value)
        {
            EncounterContainer encounterContainer = DeckManager.Instance.EncounterContainer;
            // Adds a rat only when the encounter already holds a monster card, and then waits for
            // the card to finish moving before the combat goes on.
            if (encounterContainer.Cards.OfType<MonsterCard>().Count() > 0)
            {
                MonsterCard monsterCard = CardManager.Instance.GetCardFromDeck(DeckManager.Instance.MonsterDeck, 
                    c => typeof(MonsterCard).IsAssignableFrom(c.GetType()) &&
                    (c as MonsterCard).ContainsCreatureType(CreatureType.Ratman)).Card as MonsterCard;
                if (monsterCard != null)
                {
                    OnTrigger();
                    CardManager.Instance.DealCard(monsterCard.Container, encounterContainer, monsterCard);
                    yield return StartCoroutine(encounterContainer.WaitForCardTransitions());
                }
            }
        }
    }
}
