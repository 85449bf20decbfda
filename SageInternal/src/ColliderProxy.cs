/*
 * Forwards collision and trigger callbacks, plus the OnClick, OnSelect and OnHover messages this
 * object receives, to each subscriber using SendMessage with the same name and argument. The list
 * accepts duplicates: a GameObject subscribed twice gets every event twice, and each Unsubscribe
 * call removes only one entry.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ColliderProxy : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> m_subscribers = new List<GameObject>();

	public void Subscribe(GameObject a_go)
	{
		m_subscribers.Add(a_go);
	}

	public void Unsubscribe(GameObject a_go)
	{
		m_subscribers.Remove(a_go);
	}

	/// <summary>
	/// OnClick passes the default null argument, so receivers of that message get no data.
	/// </summary>
	private void SendEvent(string a_eventName, object a_object = null)
	{
		foreach (GameObject subscriber in m_subscribers)
		{
			subscriber.SendMessage(a_eventName, a_object);
		}
	}

	private void OnCollisionEnter(Collision a_collision)
	{
		SendEvent("OnCollisionEnter", a_collision);
	}

	private void OnCollisionExit(Collision a_collision)
	{
		SendEvent("OnCollisionExit", a_collision);
	}

	private void OnCollisionStay(Collision a_collision)
	{
		SendEvent("OnCollisionStay", a_collision);
	}

	private void OnTriggerEnter(Collider a_collider)
	{
		SendEvent("OnTriggerEnter", a_collider);
	}

	private void OnTriggerExit(Collider a_collider)
	{
		SendEvent("OnTriggerExit", a_collider);
	}

	private void OnTriggerStay(Collider a_collider)
	{
		SendEvent("OnTriggerStay", a_collider);
	}

	private void OnClick()
	{
		SendEvent("OnClick");
	}

	private void OnSelect(bool a_selected)
	{
		SendEvent("OnSelect", a_selected);
	}

	private void OnHover(bool a_hover)
	{
		SendEvent("OnHover", a_hover);
	}
}
