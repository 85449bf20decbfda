/*
 * Paged tutorial dialogue built on Dialogue. Start fills the instruction text with input names for
 * the current device, and Setup gives each page an OK callback, a page counter and a Next or
 * Continue prompt.
 */
using UnityEngine;
using System;

public class TraitTutorialDialogue : Dialogue 
{
    [SerializeField]
    private UILabel m_nextLabel;
    [SerializeField]
    private UILabel m_instructions;
    [SerializeField]
    private string m_controllerInstructions;
    [SerializeField]
    private string m_kmInstructions;
    [SerializeField] 
    private UIInputSprite[] m_inputSprites;

    public override void Start() {

        base.Start();

        // Takes each sprite's controller or keyboard-and-mouse name to fill the format string
        // chosen for the same device.
        if(m_instructions != null) {
            var names = new string[m_inputSprites.Length];
            for(int i = 0; i < m_inputSprites.Length; ++i) {
                names[i] = InputManager.UseGamepad ? m_inputSprites[i].ControllerButtonString : m_inputSprites[i].KMButtonString;
            }

            m_instructions.text = UIUtils.GetString(InputManager.UseGamepad ? m_controllerInstructions : m_kmInstructions, names);
        }
    }

    public void Setup(System.Action a_okAction, int a_pageNum, int a_totalPages)
    {
        // The body and OK label are left empty; only the OK callback is kept.
        Setup(string.Empty, string.Empty, a_okAction);

        // The counter is shown only when there are several pages, for example page 2 of 3.
        m_nextLabel.text = a_totalPages > 1 ? UIUtils.GetString("TUTORIAL_TRAIT_PAGE_COUNT", a_pageNum, a_totalPages) : string.Empty;

        // The last page prompts Continue, and earlier pages prompt Next.
        if (a_pageNum == a_totalPages)
        {
            m_optionOK.SelectContextText = "MENU_NAV_CONTINUE";
        }
        else
        {
            m_optionOK.SelectContextText = "MENU_NAV_NEXT";
        }
    }
}
