/*
 * A GUI state that only inherits the input release from GUIState.
 */
using UnityEngine;

public class GUIReset : GUIState
{
    public override void OnEnterState()
    {
        base.OnEnterState();
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }
}
