/// <summary>
/// Plays each hand's approach and shifts the hand back by its queued offset, so the animation ends
/// at the hand's placed position. When the right hand's grab finishes, both hands are swapped for
/// the single joined-hands object. The finished-animation listeners exist only between entry and
/// exit.
/// </summary>
public class TwoHandsPlugState : ObjectFSMState
{
	public InteractiveObject leftHand;
	public InteractiveObject rightHand;
	public InteractiveObject bothHands;

	public override void OnEnterState ()
	{
		leftHand.StartActionImmediately ("anim-handL-approach");
		leftHand.transform.position -= leftHand.GetQueuedAnimWorldOffset ();

		rightHand.StartActionImmediately ("anim-handR-approachgrab");
		rightHand.transform.position -= rightHand.GetQueuedAnimWorldOffset ();

		leftHand.animationController.OnAnimationFinished += OnLeftAnimationFinished;
		rightHand.animationController.OnAnimationFinished += OnRightAnimationFinished;

		base.OnEnterState ();
	}

	public override void OnExitState ()
	{
		leftHand.animationController.OnAnimationFinished -= OnLeftAnimationFinished;
		rightHand.animationController.OnAnimationFinished -= OnRightAnimationFinished;
		base.OnExitState ();
	}

	void OnLeftAnimationFinished (string anim)
	{
	}

	void OnRightAnimationFinished (string anim)
	{
		// Only the approach-grab finish triggers the swap; both hands are emptied so that only the
		// joined object is shown.
		if (anim == "anim-handR-approachgrab") {
			leftHand.StartActionImmediately ("anim-empty");
			rightHand.StartActionImmediately ("anim-empty");
			bothHands.StartActionImmediately ("anim-hands_disconnect-puppet");
		}
	}
}
