/// <summary>
/// Plays the third character's impact onto the couple and shifts the character so the sequence ends
/// at its placed position. The couple is hidden once the pre-impact animation finishes and restored
/// after the impact. When the aftermath finishes, the couple takes over with the three-person
/// puppet animation, whose callback ends the sub-scene with thirdplugged, and the third is emptied.
/// </summary>
public class WalkerThirdPlugState : ObjectFSMState
{
	public InteractiveObject couple;
	public InteractiveObject third;
	public Character fourth;

	public override void OnEnterState ()
	{
		third.animationController.OnAnimationFinished += OnThirdAnimFinished;
		couple.StartActionImmediately ("anim-couple-plugged");

		third.StartActionImmediately ("anim-third-beforeimpact");
		third.QueueAction ("anim-third-impact");
		third.QueueAction ("anim-third-afterimpact");

		third.transform.position -= third.GetQueuedAnimWorldOffset ();

		base.OnEnterState ();
	}

	public override void OnExitState ()
	{
		third.animationController.OnAnimationFinished -= OnThirdAnimFinished;
		base.OnExitState ();
	}

	void OnThirdAnimFinished (string anim)
	{
		if (anim == "anim-third-beforeimpact") {
			couple.StartActionImmediately ("anim-empty");
		}
		if (anim == "anim-third-impact") {
			couple.StartActionImmediately ("anim-couple-plugged");
		}
		if (anim == "anim-third-afterimpact") {
			couple.StartActionImmediately ("anim-couple-puppet-three", () => {
				GetComponentInParent<SubSceneState> ().End ("thirdplugged");
			});
			third.StartActionImmediately ("anim-empty");
		}
	}
}
