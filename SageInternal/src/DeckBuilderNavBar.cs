/*
 * Shows each bumper button only while it has an action assigned, then runs the shared nav bar
 * update, so the visibility change is reported in the same frame.
 */
using UnityEngine;

public class DeckBuilderNavBar : NavBar 
{
    public NavBar.NavBarButton LBumper{ get { return m_lButton; } }
    public NavBar.NavBarButton RBumper{ get { return m_rButton; } }

    protected override void Update()
    {
        ShowButton( m_lButton, m_lButton.Action != null );
        ShowButton( m_rButton, m_rButton.Action != null );
        base.Update();
    }
}
