/// <summary>
/// Plays the fourth character's arrival and impact onto the already plugged couple and third, then
/// hands over to WalkerUnplugState. The fourth's whole sequence is queued, and the character is
/// shifted back by the queued offset so the sequence ends where it was placed. Its
/// finished-animation events drive the others: after the pre-impact animation, couple and third are
/// hidden, and after the impact they return to their plugged poses. After the aftermath only the
/// couple remains, playing the four-person puppet animation. When that finishes, the FSM switches
/// state and the sub-scene ends with fourthfinished.
/// </summary>
public class WalkerFourthPlugState : ObjectFSMState
{
	public InteractiveObject couple;
	public InteractiveObject third;
	public Character fourth;

	public override void OnEnterState ()
	{
		couple.StartActionImmediately ("anim-couple-plugged");
		third.StartActionImmediately ("anim-third-plugged");

		fourth.QueueAction ("anim-walk-loop-walk");
		fourth.QueueAction ("anim-walk-loop-walk");
		fourth.QueueAction ("anim-walk-loop-walk");
		fourth.QueueAction ("anim-walk-stop-fourth");

		fourth.QueueAction ("anim-fourth-beforeimpact");
		fourth.QueueAction ("anim-fourth-impact");
		fourth.QueueAction ("anim-fourth-afterimpact");
		fourth.QueueAction ("anim-fourth-plugged");

		fourth.transform.position -= fourth.GetQueuedAnimWorldOffset ();

		fourth.animationController.OnAnimationFinished += OnFourthAnimFinished;
		couple.animationController.OnAnimationFinished += OnCoupleAnimFinished;

		base.OnEnterState ();
	}

	public override void OnExitState ()
	{
		fourth.animationController.OnAnimationFinished -= OnFourthAnimFinished;
		couple.animationController.OnAnimationFinished -= OnCoupleAnimFinished;
		base.OnExitState ();
	}

	void OnCoupleAnimFinished (string anim)
	{
		if (anim == "anim-couple-puppet-four") {
			fsm.SetStateByType<WalkerUnplugState> ();
			GetComponentInParent<SubSceneState> ().End ("fourthfinished");
		}
	}

	void OnFourthAnimFinished (string anim)
	{
		if (anim == "anim-fourth-beforeimpact") {
			couple.StartActionImmediately ("anim-empty");
			third.StartActionImmediately ("anim-empty");
		}
		if (anim == "anim-fourth-impact") {
			couple.StartActionImmediately ("anim-couple-plugged");
			third.StartActionImmediately ("anim-third-plugged");
		}
		if (anim == "anim-fourth-afterimpact") {
			couple.StartActionImmediately ("anim-couple-puppet-four");
			fourth.StartActionImmediately ("anim-empty");
			third.StartActionImmediately ("anim-empty");
		}
	}
}
