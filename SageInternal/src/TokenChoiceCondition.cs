using System;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Returns true if the player has a token associated with m_tokenId (including checking the profile).
/// </summary>
/// <remarks>When checking the player's tokens, it only returns true if the parent card ID on the token is the same as the encounter card.
/// This is to prevent re-using tokens from solved dungeon levels, and to respecting newly created encounters which have new setup conditions.
/// Note this also includes Environment cards.</remarks>
public class TokenChoiceCondition : ChoiceCondition
{
    [SerializeField] string m_tokenId;
    [SerializeField] bool m_ignoreTokenOwner;
    [SerializeField] bool m_checkProfile = true;

    protected override bool ProcessCondition()
    {
        // A token the player holds counts only when its parent matches the current encounter,
        // unless m_ignoreTokenOwner is set. The profile check stands apart from that.
        return Player.Instance.Tokens.Any(t => CheckTokenId(t) && CheckTokenParent(t)) || CheckProfile(ProfileManager.Instance.Profile, m_tokenId);
    }

    private bool CheckTokenId(Token a_token)
    {
        return a_token.Id == m_tokenId;
    }

    private bool CheckTokenParent(Token a_token)
    {
        // Compares with the encounter card's InstanceId, so a new copy of the same encounter does
        // not accept older tokens.
        return m_ignoreTokenOwner || a_token.ParentCardId == Encounter.Instance.Card.CardData.InstanceId;
    }

    private bool CheckProfile (ProfileData a_profile, string a_tokenId)
    {
        // Uses m_tokenId; the a_tokenId argument is not read.
        return m_checkProfile && a_profile.Tokens.Contains(m_tokenId);
    }

    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        // In the editor only the profile is checked, since the player's tokens are not involved.
        return CheckProfile(a_profile, m_tokenId);
    }
}
