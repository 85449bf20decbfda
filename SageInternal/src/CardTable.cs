/*
 * The card table prop, a singleton set in Awake, that moves bet tokens between the player and
 * attach nodes on its model. PlaceBet parents each token to a free numbered "Token" node, plays a
 * bet animation for that node and waits for the dealer's give animation. CollectBet returns the
 * tokens to the player, while LoseBet plays the loss animations, waits five seconds and destroys
 * them. ActivateTokens hands the player's tokens to the TokenFloater and waits until it has none
 * left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain.Model.Data;

public class CardTable : AnimatedProp
{
	public enum Animation
	{
		OpenBox,
		OpenBoxCollect,
		OpenBoxCollectAll,
		BetToken,
		BetTokenMany,
		CollectDish,
		LoseToken,
		LoseAllTokens,
	}

	[SerializeField]
	private TokenFloater m_tokenFloater;

	private static CardTable m_instance;
	private string tokenAttachNodePrefix = "Token";
	/// <summary>
	/// Tokens now on the table; PlaceBet fills it and CollectBet or LoseBet empties it.
	/// </summary>
	private List<Token> m_betTokens = new List<Token>();

	public static CardTable Instance
	{
		get { return m_instance; }
	}

	protected override void Awake()
	{
		base.Awake();
		// The last table to wake becomes the instance, and it is never cleared.
		m_instance = this;
	}

	public IEnumerator PlaceBet(List<Token> a_tokens)
	{
		PlayAnimation(Animation.OpenBox);
		
		for(int i = 0; i < a_tokens.Count; ++i)
		{
			Token token = a_tokens[i];
			Transform targetNode = null;
			// Looks for the first free attach node among as many nodes as there will be tokens on the
			// table after this bet. A token that finds none is parented to null.
			for(int j = 0; j < m_betTokens.Count + a_tokens.Count - i; ++j)
			{
				// Nodes are numbered from 1. With 2 tokens already on the table and a bet of 3,
				// every token searches Token1 to Token5, since the bound stays the same as the
				// loop goes on.
				int boneIndex = j + 1;
				Transform attachNode = Model.FindAttachNode(tokenAttachNodePrefix + boneIndex);
				if(attachNode.childCount == 0)
				{
					token.BoneIndex = boneIndex;
					targetNode = attachNode;
					break;
				}
			}
			token.transform.parent = targetNode;
			token.transform.localPosition = Vector3.zero;
			token.transform.localRotation = Quaternion.identity;
			m_betTokens.Add(token);
			// The clip name ends with the node number, such as "BetToken1" for a single token or
			// "BetTokenMany3" for several.
			Animation tokenAnimation = a_tokens.Count == 1 ? Animation.BetToken : Animation.BetTokenMany;
			PlayAnimation(tokenAnimation.ToString() + token.BoneIndex);
		}

		// Based on all tokens now on the table, not just this bet.
		Dealer.Animation dealerAnimation = m_betTokens.Count == 1 ? Dealer.Animation.GiveTokenIn : Dealer.Animation.GiveTokensIn;
		yield return StartCoroutine(Dealer.Instance.PlayAnimation(dealerAnimation, null));
	}

	public void CollectBet()
	{
		if(m_betTokens.Count > 0)
		{
			Voice.Instance.PostTrigger(Voice.Trigger.TokenCollect);
			foreach(Token token in m_betTokens)
			{
				Player.Instance.CollectToken(token);
			}
			m_betTokens.Clear();
		}
	}

	public IEnumerator LoseBet()
	{
		if(m_betTokens.Count > 0)
		{
			// Chooses the "all" variants when the player has no tokens left.
			bool collectAll = Player.Instance.Tokens.Count == 0;
			Animation tokenAnimation = collectAll ? Animation.LoseAllTokens : Animation.LoseToken;
			Animation boxAnimation = collectAll ? Animation.OpenBoxCollectAll : Animation.OpenBoxCollect;
			Dealer.Animation dealerAnimation = collectAll ? Dealer.Animation.GrabAllTokens : Dealer.Animation.GrabTokens;

			foreach(Token token in m_betTokens)
			{
				PlayAnimation(tokenAnimation.ToString() + token.BoneIndex.ToString());
			}
			PlayAnimation(boxAnimation);
			Dealer.Instance.PlayAnimation(dealerAnimation);
            if(collectAll)
            {
                PlayAnimation(Animation.CollectDish);
            }
			// The tokens are destroyed only after this fixed five-second wait, so the loss
			// animations play on them first.
			yield return new WaitForSeconds(5.0f);
			for(int i = m_betTokens.Count - 1; i >= 0; --i)
			{
				Destroy(m_betTokens[i].gameObject);
			}
			m_betTokens.Clear();
		}
	}

	public IEnumerator ActivateTokens()
	{
		if(Player.Instance.Tokens.Count > 0)
		{
			Dealer.Instance.PlayAnimation(Dealer.Animation.TokensGive);
			yield return new WaitForSeconds(0.5f);

			// The count is cached before any token is attached.
			m_tokenFloater.CachedTokenCount = Player.Instance.Tokens.Count;
			foreach(Token token in Player.Instance.Tokens)
			{
				m_tokenFloater.Attach(token);
			}

			yield return new WaitForSeconds(2f);
			m_tokenFloater.SelectNextToken();
            // Waits with no time limit until the floater's Tokens list is empty.
            while(m_tokenFloater.Tokens.Count > 0)
            {
                yield return null;
            }
		}
	}

	public void PlayAnimation(Animation a_anim)
	{
		// The enum name is the clip name, so OpenBox plays "OpenBox".
		PlayAnimation(a_anim.ToString());
	}

	public IEnumerator PlayAnimation(Animation a_anim, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent)
	{
		yield return StartCoroutine(PlayAnimation(a_anim.ToString(), a_onAnimationEvent));
	}
}
