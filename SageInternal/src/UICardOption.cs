/*
 * Turns a card into a clickable option. Init places this object over the card, copies the card's
 * collider shape and switches the card's collider off so clicks reach OnClick here; Complete
 * reverses that and clears the state, making IsActive false.
 */
using UnityEngine;
using System;

public class UICardOption : MonoBehaviour
{
	private System.Action m_clickAction;
	private Card m_card;

	public bool IsActive { get { return m_card != null; } }

	void OnHover(bool a_over)
	{
		if (m_card != null)
			m_card.CardTemplate.Selected = a_over;
	}

	void OnClick()
	{
		if (m_clickAction != null)
			m_clickAction();
	}

	public void Init(Card a_card, System.Action a_action)
	{
		m_clickAction = a_action;
		m_card = a_card;

		// a_card must not be null. Only one collider answers clicks: the card's is disabled and
		// this object's takes over its size and centre.
		BoxCollider cardCollider = m_card.BoxCollider;
		cardCollider.enabled = false;
		Transform cardTransform = m_card.transform;
		transform.localPosition = cardTransform.localPosition;
		transform.localRotation = cardTransform.localRotation;

		BoxCollider selfCollider = collider as BoxCollider;
		selfCollider.size = cardCollider.size;
		selfCollider.center = cardCollider.center;
		selfCollider.enabled = true;
	}

	public void Complete()
	{
		m_card.CardTemplate.Selected = false;
		m_card.BoxCollider.enabled = true;
		collider.enabled = false;

		m_clickAction = null;
		m_card = null;
	}
}
