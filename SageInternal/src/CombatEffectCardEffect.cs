/*
 * Triggers named effects on the card that owns this effect: the apply name on Apply and the revert
 * name on Revert. Both go to the card template's EffectSet with the template as the model. The
 * card is looked up again on every call, starting from the parent transform.
 */
using UnityEngine;

public class CombatEffectCardEffect : CombatEffect
{
    #region Properties

    /// <summary>
    /// Checks for an Equipment above the parent first, then a Modifier. When neither is found it
    /// logs an error and returns null, and Apply and Revert then do nothing.
    /// </summary>
    private Card Card
    {
        get
        {
            Equipment equipment = transform.parent.GetParent<Equipment>();

            if (equipment != null)
            {
                return equipment.Card;
            }

            Modifier modifier = transform.parent.GetParent<Modifier>();

            if (modifier != null)
            {
                return modifier.Card;
            }

            Debug.LogError("Could not find card for effect " + name, this);

            return null;
        }
    }

    #endregion

    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        Card card = Card;

        if (card != null)
        {
            CardTemplate cardTemplate = card.CardTemplate;

            if (cardTemplate != null)
            {
                EffectSet effectSet = cardTemplate.EffectSet;
                CardTemplate model = cardTemplate;

                if ((effectSet != null) && (model != null))
                {
                    // The context's target is not used; only the card's own template receives the
                    // effect.
                    effectSet.Trigger(m_applyEffect, model);
                }
            }
        }
    }

    protected override void Revert(RevertContext a_context)
    {
        Card card = Card;

        if (card != null)
        {
            CardTemplate cardTemplate = card.CardTemplate;

            if (cardTemplate != null)
            {
                EffectSet effectSet = cardTemplate.EffectSet;
                CardTemplate model = cardTemplate;

                if ((effectSet != null) && (model != null))
                {
                    effectSet.Trigger(m_revertEffect, model);
                }
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Destroys the target";
    }

    #endregion

    #region Member variables

    [SerializeField]
    private string m_applyEffect = null;

    [SerializeField]
    private string m_revertEffect = null;

    #endregion
}
