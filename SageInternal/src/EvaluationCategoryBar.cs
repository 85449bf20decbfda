/*
 * Shows one category bar in the evaluation panel: an icon, a count label and a progress bar. The
 * bar tweens to the count scaled by a maximum and tweens its colour, turning to the low colour and
 * showing arrows at or below a threshold.
 */
using UnityEngine;

public class EvaluationCategoryBar : MonoBehaviour
{
	[SerializeField] private UISprite m_icon;
	[SerializeField] private UIProgressBar m_quantityBar;
	[SerializeField] private UILabel m_label;
	[SerializeField] private int m_lowQuantity = 3;
	[SerializeField] private float m_quantityTweenDuration = 0.5f;
	[SerializeField] private Color m_defaultColour;
	[SerializeField] private Color m_lowColour;
	[SerializeField] private GameObject m_arrows;
	private GoTween m_quantityTween;
	private GoTween m_colourTween;

	void Awake()
	{
		// Starts empty so the first SetQuantity animates up from zero.
		m_quantityBar.value = 0;		
	}

	public string Icon
	{
		set
		{
			m_icon.spriteName = value;
		}
	}

	public void SetQuantity( int a_value, int a_maxValue )
	{
		m_label.text = a_value.ToString();
		// Destroying the running tween first keeps two tweens from driving the bar value at once.
		if( m_quantityTween != null )
		{
			m_quantityTween.destroy();
		}
		// A count of 4 with maximum 8 fills to 0.5; with maximum 0 the raw count is used, which is
		// 0 there.
		GoTweenConfig tweenConfig = new GoTweenConfig().floatProp( "value", a_maxValue > 0 ? (float) a_value / (float) a_maxValue : a_value, false );
		tweenConfig.setEaseType( GoEaseType.QuintInOut );
		m_quantityTween = Go.to( m_quantityBar, m_quantityTweenDuration, tweenConfig );

		if( m_colourTween != null )
		{
			m_colourTween.destroy();
		}
		// Only counts above m_lowQuantity get the default colour: with the threshold at 3, a count
		// of 3 is low.
		GoTweenConfig tColourweenConfig = new GoTweenConfig().colorProp( "color", a_value > m_lowQuantity ? m_defaultColour : m_lowColour, false );
		tColourweenConfig.setEaseType( GoEaseType.QuintInOut );
		m_colourTween = Go.to( m_quantityBar.foregroundWidget, m_quantityTweenDuration, tColourweenConfig );

		m_arrows.SetActive( a_value <= m_lowQuantity );
	}

} // end class
