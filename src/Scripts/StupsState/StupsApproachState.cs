/*
 * Walks the first character in and lines up every character in a row along the walk direction. All
 * of them face that way except turnedCharacter, which faces back. The state moves to
 * StupsWaitState when the first character's relaxed animation finishes.
 */
using UnityEngine;

public class StupsApproachState : ObjectFSMState {
	public StupsController controller;

	public override void OnEnterState() {
		base.OnEnterState();

		controller.characters[0].QueueAction("anim-walk-loop-walk");
		controller.characters[0].QueueAction("anim-walk-loop-walk");
		controller.characters[0].QueueAction("anim-walk-loop-walk");
		controller.characters[0].QueueAction("anim-walk-stop-stupsrelaxed");
		// Uses the direction the queued walk ends facing, so the row extends the way the character
		// arrives.
		controller.dir = controller.characters[0].queueEndLookDir;

		// Where the first character will stand once its queued animations have played.
		var charPos = controller.characters[0].transform.position + controller.characters[0].GetQueuedAnimWorldOffset();
		for(int i = 0; i < controller.characters.Count; i ++) {
			// Character i stands i × 180 animation pixels from that spot along dir; e.g. character
			// 2 is 360 pixels away.
			controller.characters[i].transform.position = charPos + (Vector3.right * i * TransformUtils.AnimationPixelsToWorld(180, 80) * (int)controller.dir);
			controller.characters[i].QueueAction("anim-stupsrelaxed");
			if (controller.characters[i] == controller.turnedCharacter) {
				controller.characters[i].lookDir = (Direction)(- (int)controller.dir);
			} else {
				controller.characters[i].lookDir = controller.dir;
			}
		}

		// The loop put the first character at charPos as well, so it is pulled back by its queued
		// offset; the walk then lands it there.
		controller.characters[0].transform.position -= controller.characters[0].GetQueuedAnimWorldOffset();
		controller.OnAnimationFinished += OnAnimationFinished;
	}

	public override void OnExitState() {
		controller.OnAnimationFinished -= OnAnimationFinished;
		base.OnExitState();
	}

	public override void Update() {
		base.Update();
	}

	void OnAnimationFinished(Character character, string anim) {
		// Only the first character's finish moves the state on; other characters' events are
		// ignored.
		if (character == controller.characters[0]) {
			if (anim == "anim-stupsrelaxed") {
				fsm.SetStateByType<StupsWaitState>();
			}
		}
	}
}
