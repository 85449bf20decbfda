/*
 * Shows one bar per category of the selected deck-builder mode, each scaled against the largest
 * category count. It follows the deck builder's mode-selection event, reusing the bars when the
 * category count is unchanged and rebuilding them all when it differs. Cancel on its selectable
 * hands control back to the deck builder.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class EvaluationPanel : MonoBehaviour {

	[SerializeField] private EvaluationCategoryBar m_barPrefab;
	[SerializeField] private Transform m_barTransform;
	[SerializeField] private Vector3 m_barSpacing;
	[SerializeField] private UIDeckBuilder m_deckBuilder;
	[SerializeField] private UISprite[] m_categoryIcons;
	[SerializeField] private UISelectableItem m_selectable;
	[SerializeField] private UISelectableGroup m_selectableGroup;
	private List< EvaluationCategoryBar > m_bars = new List< EvaluationCategoryBar >();

	public UISelectableGroup SelectableGroup
	{
		get
		{
			return m_selectableGroup;
		}
	}

	public DeckBuilderMode DeckBuilderMode
	{
		set
		{
			if( value != null )
			{
				int count = value.CategoryCount;
				// After clearing, the loop below recreates bars because m_bars.Count stays below
				// count until the last one is added: for 3 categories it adds at 0, 1 and 2.
				if( count != m_bars.Count )
				{
					foreach( EvaluationCategoryBar bar in m_bars )
					{
						Destroy( bar.gameObject );
					}
					m_bars.Clear();
				}
				// Counts 2, 5 and 1 give a maximum of 5, so the bars fill to 0.4, 1 and 0.2.
				int maxValue = 0;
				for( int i=0; i<count; i++ )
				{
					int categoryQuantity = value.GetCategoryQuantity( i );
					if( categoryQuantity > maxValue )
					{
						maxValue = categoryQuantity;
					}
				}

				for( int i=0; i<count; i++ )
				{
					if( count != m_bars.Count )
					{
						EvaluationCategoryBar bar = ObjectUtils.Instantiate( m_barPrefab, m_barTransform );
						// Centres the row: three bars with spacing s sit at -s, 0 and s.
						bar.transform.localPosition = i * m_barSpacing - ((count-1) / 2f) * m_barSpacing;
						bar.SetQuantity( value.GetCategoryQuantity( i ), maxValue );
						bar.Icon = value.GetCategoryIcon( i );
						m_bars.Add( bar );
					}
					else
					{
						EvaluationCategoryBar bar = m_bars[i];
						bar.Icon = value.GetCategoryIcon( i );
						bar.SetQuantity( value.GetCategoryQuantity( i ), maxValue );
					}
				}

			}
		}
	}

	void Start()
	{
		m_deckBuilder.OnModeSeletected += OnModeSelected;
		// m_categoryIcons needs at least as many entries as Modes; icon i shows mode i.
		for( int i=0; i<m_deckBuilder.Modes.Length; i++ )
		{
			m_categoryIcons[i].spriteName = m_deckBuilder.Modes[i].Icon;
		}

		m_selectable.CancelAction = delegate( UISelectable s )
		{
			Back();
		};
	}

	void OnModeSelected( DeckBuilderMode a_mode )
	{
		DeckBuilderMode = a_mode;
	}

	void Back()
	{
		m_deckBuilder.EvaluateBack();
	}

} // end class
