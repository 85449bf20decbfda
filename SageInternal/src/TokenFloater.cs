/*
 * Arranges attached tokens in motion. The token at index 0 eases toward a focus transform, and the
 * rest orbit along a torus; each token eases from its stored start pose. Attach reparents a token,
 * stores its local start pose, hooks its activation and adds it to the selectable group.
 * Activation detaches the token and rebases the others' start poses, so they glide into their new
 * slots. SelectNextToken selects token 0 and, each time that token activates, moves on to the next
 * while any remain.
 */
using UnityEngine;
using Domain.Model;
using System.Collections.Generic;
using System.Linq;

public class TokenFloater : MonoBehaviour
{
	[SerializeField]
	private Torus m_torus;
	[SerializeField]
	private Transform m_focusTransform;
	[SerializeField]
	private AnimationCurve m_lerpCurveXZ	= AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField]
	private AnimationCurve m_lerpCurveY		= AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField]
	private float m_lerpDuration = 1.5f;
	[SerializeField]
	private UISelectableGroup m_selectableGroup;

	/// <summary>
	/// List order matters: index 0 takes the focus slot, and each index sets the orbit angle and
	/// torus section.
	/// </summary>
	private List<TokenData> m_tokens		= new List<TokenData>();
	/// <summary>
	/// Divisor for the angular spacing. It is set through the property and decremented by Detach,
	/// but Attach never increments it.
	/// </summary>
	private int m_cachedTokenCount			= 0;
	/// <summary>
	/// Start time of the current ease; reset on the first attach and on every detach.
	/// </summary>
	private float m_lerpTime				= 0.0f;

	public int CachedTokenCount
	{
		set { m_cachedTokenCount = value; }
	}

	public List<TokenData> Tokens
	{
		get { return m_tokens; }
	}

	public UISelectableGroup SelectableGroup
	{
		get { return m_selectableGroup; }
	}

	[System.Serializable]
	public class TokenData
	{
		public TokenData(Token a_token, Vector3 a_initialPosition, Quaternion a_initialRotation)
		{
			Token = a_token;
			initialPosition = a_initialPosition;
			initialRotation = a_initialRotation;
		}

		public Token Token;
		public Vector3 initialPosition;
		public Quaternion initialRotation;
	}

	public void Attach(Token a_token)
	{
		a_token.transform.parent = transform;
		a_token.OnActivate += OnTokenActivated;
		// The start position is stored in the floater's local space, matching the localPosition
		// writes in UpdateTokens.
		m_tokens.Add(new TokenData(a_token, transform.InverseTransformPoint(a_token.transform.position), Quaternion.Inverse(a_token.transform.rotation) * transform.rotation));
		SelectableGroup.Add(a_token.Selectable);
		// Only the first attach starts the timer. Later attaches reuse the running ease, so once
		// it has finished they jump straight to their slot.
		if(m_tokens.Count == 1)
		{
			m_lerpTime = Time.time;
		}
	}

	public void Detach(Token a_token, Transform a_parent)
	{
		a_token.transform.parent = a_parent;
		TokenData tokenData = m_tokens.FirstOrDefault(d => d.Token == a_token);
		m_tokens.Remove(tokenData);
		m_cachedTokenCount--;
		m_lerpTime = Time.time;

		// Start poses are rebased to the current local poses, so the restarted ease moves each
		// token on from where it is now instead of jumping as indices shift.
		foreach(TokenData ties in m_tokens)
		{
			ties.initialPosition = ties.Token.transform.localPosition;
			ties.initialRotation = ties.Token.transform.localRotation;
		}
		SelectableGroup.Remove(a_token.Selectable);
	}

	private void UpdateTokens()
	{
		// For example, 4 cached tokens are spaced π/2 apart.
		float incAngle = Mathf.PI * 2f / (float)m_cachedTokenCount;
		for(int i = 0; i < m_tokens.Count; ++i)
		{
			TokenData tokenData = m_tokens[i];
			Vector3 tokenInitialPosition = tokenData.initialPosition;
			Quaternion tokenCurrentRotation = tokenData.initialRotation;

			// The angle advances over time at the torus speed, and each index adds its own offset.
			float angle = (Time.time + m_torus.SpeedOffset) * m_torus.Speed + i * incAngle;
			int section = i % m_torus.Sections;

			Vector3 position = tokenInitialPosition;
			Quaternion rotation = tokenCurrentRotation;
			if(i == 0)
			{
				position = transform.InverseTransformPoint(m_focusTransform.position);
				rotation = Quaternion.Inverse(m_focusTransform.rotation) * transform.rotation;
			}
			else
			{
				m_torus.CalculateTorus(angle, section, out position, out rotation);
			}

			float lerp = 1.0f;
			// lerp stays 1 when the duration is zero or the timer started this frame. Otherwise a
			// sine ease is applied: halfway through the duration, 0.5 becomes sin(π/4) ≈ 0.707
			// before the curves are applied.
			if(m_lerpDuration > 0.0f && m_lerpTime < Time.time)
			{
				lerp = Mathf.Clamp01((Time.time - m_lerpTime) / m_lerpDuration);
				lerp = Mathf.Sin(lerp * Mathf.PI * 0.5f);
			}

			// Separate curves shape horizontal and vertical movement; the rotation uses lerp
			// directly.
			float xzLerp = m_lerpCurveXZ.Evaluate(lerp);
			float yLerp = m_lerpCurveY.Evaluate(lerp);

			float x = Mathf.Lerp(tokenInitialPosition.x, position.x, xzLerp);
			float y = Mathf.Lerp(tokenInitialPosition.y, position.y, yLerp);
			float z = Mathf.Lerp(tokenInitialPosition.z, position.z, xzLerp);

			Transform t = tokenData.Token.transform;
			t.localPosition = new Vector3(x, y, z);
			t.localRotation = Quaternion.Slerp(tokenCurrentRotation, rotation, lerp);
			
		}
	}

	private void Update()
	{
		UpdateTokens();
	}

	/// <summary>
	/// Unsubscribes first so the handler runs once; a null parent moves the token to the scene
	/// root.
	/// </summary>
	private void OnTokenActivated(Token a_token)
	{
		a_token.OnActivate -= OnTokenActivated;
		Detach(a_token, null);
	}

    /// <summary>
    /// Needs at least one token, because it reads m_tokens[0].
    /// </summary>
    public void SelectNextToken()
	{
		UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(SelectableGroup, true, true);
        Token nextToken = m_tokens[0].Token;
        UISelectionManager.Instance.SetUICameraSelectedObject(nextToken.Selectable);
        nextToken.OnActivate += OnTokenActivatedInSequence;
	}

    /// <summary>
    /// OnTokenActivated was subscribed in Attach, before this handler, so it runs first. By the
    /// time this handler runs, the activated token has left the list and index 0 is the next token.
    /// </summary>
    private void OnTokenActivatedInSequence(Token a_token)
    {
        a_token.OnActivate -= OnTokenActivatedInSequence;
        if(m_tokens.Count > 0)
        {
            SelectNextToken();
        }
    }
}
