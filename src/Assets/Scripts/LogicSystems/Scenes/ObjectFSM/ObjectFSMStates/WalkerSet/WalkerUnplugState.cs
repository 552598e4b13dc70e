/*
 * Sends the fourth character from the unplugged pose through a walk to the door, drawn on the
 * Front2 sorting layer. The sub-scene ends with door-exit half a second after the callback of the
 * final empty action.
 */
using UnityEngine;

public class WalkerUnplugState : ObjectFSMState
{
	public InteractiveObject couple;
	public InteractiveObject third;
	public Character fourth;

	public override void OnEnterState ()
	{
		fourth.animationController.OnAnimationFinished += OnFourthAnimFinished;

		couple.StartActionImmediately ("anim-couple-plugged");
		third.StartActionImmediately ("anim-third-plugged");

		fourth.StartActionImmediately ("anim-fourth-unplugged");
		fourth.QueueAction ("anim-fourth-unplugged-walk");
		fourth.QueueAction ("anim-walk-loop-walk");
		fourth.QueueAction ("anim-walk-loop-walk");
		fourth.QueueAction ("anim-walk-loop-walk");
		fourth.QueueAction ("anim-walk-loop-walk");
		fourth.QueueAction ("anim-walk-loop-walk");
		fourth.QueueAction ("anim-walk-door");
		fourth.QueueAction ("anim-empty", () => {
			this.DelayedAction (0.5f, () => {
				GetComponentInParent<SubSceneState> ().End ("door-exit");
			});
		});
		fourth.animationRenderer.mainRenderer.sortingLayerName = "Front2";

		base.OnEnterState ();
	}

	public override void OnExitState ()
	{
		fourth.animationController.OnAnimationFinished -= OnFourthAnimFinished;
		base.OnExitState ();
	}

	void OnFourthAnimFinished (string anim)
	{
		if (anim == "anim-fourth-unplugged-walk") {
			// Camera following begins after the unplugged walk ends. The offset starts as the
			// negation of the character's y and is tweened to 0 over 3 s with cubic easing, so the
			// vertical part of the follow blends in.
			float origYOffset = -fourth.transform.position.y;
			fourth.cameraFollowOffset = new Vector3 (0f, origYOffset, 0f);
			GameScene.mainCamera.SetFollowTargetSmooth (fourth.transform);
			LeanTween.value (gameObject, (float val) => {
				fourth.cameraFollowOffset = new Vector3 (0f, val, 0f);
			}, origYOffset, 0f, 3f).setEase (LeanTweenType.easeInOutCubic);
		}
	}
}
