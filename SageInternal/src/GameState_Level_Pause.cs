using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////

public class GameState_Level_Pause : GameState
{
    //==============================

    protected override void OnEnter()
    {
    }

    //--------------------------------

    protected override void OnExit()
    {
    }
}
