/// <summary>
/// Walks the third character in beside the plugged couple and shifts it back by its queued offset,
/// so the walk ends at its placed position. When the stop animation finishes, the character is put
/// straight into its idle pose. One second later the sub-scene ends, with no name passed to End.
/// </summary>
public class WalkerThirdArriveState : ObjectFSMState
{
	public InteractiveObject couple;
	public InteractiveObject third;

	public override void OnEnterState ()
	{
		couple.StartActionImmediately ("anim-couple-plugged");

		third.QueueAction ("anim-walk-loop-walk");
		third.QueueAction ("anim-walk-loop-walk");
		third.QueueAction ("anim-walk-loop-walk");
		third.QueueAction ("anim-walk-loop-walk");
		third.QueueAction ("anim-walk-loop-walk");
		third.QueueAction ("anim-walk-stop-third");
		third.QueueAction ("anim-third-idle");

		third.QueueAction ("anim-third-beforeimpact");
		third.QueueAction ("anim-third-impact");
		third.QueueAction ("anim-third-afterimpact");

		third.transform.position -= third.GetQueuedAnimWorldOffset ();

		third.animationController.OnAnimationFinished += OnAnimFinished;

		base.OnEnterState ();
	}

	public override void OnExitState ()
	{
		third.animationController.OnAnimationFinished -= OnAnimFinished;
		base.OnExitState ();
	}

	void OnAnimFinished (string anim)
	{
		if (anim == "anim-walk-stop-third") {
			third.StartActionImmediately ("anim-third-idle");
			this.DelayedAction (1f, () => {
				GetComponentInParent<SubSceneState> ().End ();
			});
		}
	}
}
