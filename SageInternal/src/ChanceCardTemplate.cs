/*
 * Swaps the card back to a fail material when ShowFail is called.
 */
using UnityEngine;

public class ChanceCardTemplate : CardTemplate
{
    [SerializeField]
    private Material m_failBackMaterial;

    public void ShowFail()
    {
        BackArt = m_failBackMaterial;
    }
}
