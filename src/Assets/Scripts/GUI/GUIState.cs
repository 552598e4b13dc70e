/*
 * Every GUI state derived from this releases all held input on entry, before the base state's
 * enter logic runs.
 */
using UnityEngine;

public class GUIState : ObjectFSMState
{
    public override void OnEnterState()
    {
        Game.input.ReleaseAllInput();
        base.OnEnterState();
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }
}
