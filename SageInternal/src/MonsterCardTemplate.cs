/*
 * Fills in a monster card's visuals: top and bottom headers, suit icons, one selected icon layout
 * and upgrade blips. Headers show letter, rank, "of" and suit only when the current language is
 * English. For other languages only the letter and the suit text appear, using a separate label.
 * SetIconLayout must be called before SetIcon, which otherwise does nothing. The upgrade level
 * counts player upgrades whose creature filters cover the card's creature type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MonsterCardTemplate : CardTemplate
{
    [System.Serializable]
    private class Header
    {
        [SerializeField]
        private UILabel m_letter;
        [SerializeField]
        private UILabel m_rank;
        [SerializeField]
        private UILabel m_of;
        [SerializeField]
        private UILabel m_suit;
        [SerializeField]
        private UILabel m_nonEnglish;

        /// <summary>
        /// In English, a non-empty rank key must localize to at least one character, because the
        /// first character is removed. For example, a localized text "Xabc" shows as "abc".
        /// </summary>
        public void Set(string a_letter, string a_rank, string a_of, string a_suit)
        {
            if (Localization.instance.currentLanguage == "en") // english
            {
                UIUtils.SetLabelText(m_letter, a_letter);
                UIUtils.SetLabelText(m_of, a_of);
                UIUtils.SetLabelText(m_suit, a_suit);
                if (!string.IsNullOrEmpty(a_rank))
                {
                    string rankText = Localization.Localize(a_rank);
                    rankText = rankText.Remove(0, 1);
                    m_rank.text = rankText;
                }
                else
                {
                    m_rank.text = string.Empty;
                }
            }
            else // as in another language
            {
                // The suit goes to m_nonEnglish instead of m_suit, and the "of" and rank labels
                // are cleared.
                UIUtils.SetLabelText(m_letter, a_letter);
                UIUtils.SetLabelText(m_nonEnglish, a_suit);
                m_of.text = string.Empty;
                m_rank.text = string.Empty;
            }
        }
    }

    [System.Serializable]
    public class UpgradeDisplay
    {
        [SerializeField]
        private GameObject[] m_blips;

        /// <summary>
        /// Shows the first value blips and hides the rest. For example, value 2 with 4 blips shows
        /// two of them. A value of 0 or less hides all of them, and a value above the count shows
        /// all.
        /// </summary>
        public int UpgradeLevel
        {
            set
            {
                for (int i = 0; i < m_blips.Length; ++i)
                {
                    m_blips[i].SetActive(i < value);
                }
            }
        }
    }

    [SerializeField]
    private Header m_topHeader;
    [SerializeField]
    private Header m_bottomHeader;
    [SerializeField]
    private UITexture[] m_suitIcons;
    [SerializeField]
    private CardIconLayout[] m_iconLayouts;
    [SerializeField]
    private UpgradeDisplay[] m_upgradeDisplays;
    
    private CardIconLayout m_iconLayout;

    public void SetHeaders(string a_letter, string a_rank, string a_of, string a_suit)
    {
        m_topHeader.Set(a_letter, a_rank, a_of, a_suit);
        m_bottomHeader.Set(a_letter, a_rank, a_of, a_suit);
    }

    /// <summary>
    /// Enables the layout at index and remembers it for SetIcon. An index outside the array throws.
    /// </summary>
    public void SetIconLayout(int index)
    {
        m_iconLayout = m_iconLayouts[index];
        m_iconLayout.gameObject.SetActive(true);
    }

    public void SetIcon(int a_index, Material a_material)
    {
        if ((m_iconLayout != null))
        {
            m_iconLayout.Icons[a_index].material = a_material;
        }
    }

    public void SetSuitIcons(Material a_material)
    {
        foreach (UITexture uiTexture in m_suitIcons)
        {
            uiTexture.material = a_material;
        }
    }

    /// <summary>
    /// Each upgrade counts at most once, even if several of its creature filters match. For
    /// example, two upgrades with a filter overlapping a_creatureType give level 2 on every
    /// display.
    /// </summary>
    public void SetUpgradeLevel(CreatureType a_creatureType)
    {
        int upgradeLevel = 0;
        foreach (Upgrade upgrade in Player.Instance.Upgrades)
        {
            if (upgrade.CombatUpgrade != null)
            {
                IEnumerable<CombatFilterCreature> filters = upgrade.CombatUpgrade.Filters.Where(f => f is CombatFilterCreature).Cast<CombatFilterCreature>();
                foreach (CombatFilterCreature filter in filters)
                {
                    if ((filter.Creatures & a_creatureType) != 0)
                    {
                        ++upgradeLevel;
                        break;
                    }
                }
            }
        }
        foreach (UpgradeDisplay upgradeDisplay in m_upgradeDisplays)
        {
            upgradeDisplay.UpgradeLevel = upgradeLevel;
        }
    }
}
