/*
 * Adds a subtitle, a description and a second art texture to the base card; these setters write to
 * their widgets without null checks, so each widget must be assigned.
 */
using UnityEngine;

public class FortuneCardTemplate : CardTemplate
{
    [SerializeField]
    private UITexture m_fortuneArt;
    [SerializeField]
    private UILabel m_subTitleText;
    [SerializeField]
    private UILabel m_descriptionText;

    public string SubTitle
    {
        set
        {
            UIUtils.SetLabelText(m_subTitleText, value);
        }
    }

    public string Description
    {
        set
        {
            UIUtils.SetLabelText(m_descriptionText, value);
        }
    }

    public Material FortuneArt
    {
        set
        {
            m_fortuneArt.material = value;
        }
    }
}
