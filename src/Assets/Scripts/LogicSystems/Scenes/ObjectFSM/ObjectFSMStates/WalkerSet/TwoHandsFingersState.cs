/// <summary>
/// On entry both hands jump straight into their puppet animations; there is no per-frame or exit
/// logic beyond the base state.
/// </summary>
public class TwoHandsFingersState : ObjectFSMState
{
	public InteractiveObject leftHand;
	public InteractiveObject rightHand;

	public override void OnEnterState ()
	{
		base.OnEnterState ();

		leftHand.StartActionImmediately ("anim-handL-puppet");
		rightHand.StartActionImmediately ("anim-handR-puppet");
	}

	public override void OnExitState ()
	{
		base.OnExitState ();
	}
}
