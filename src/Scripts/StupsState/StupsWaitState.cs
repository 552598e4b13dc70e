using UnityEngine;

public class StupsWaitState : ObjectFSMState<Character> {
	public StupsController controller;

	public override void OnEnterState() {
		base.OnEnterState();
		controller.OnAnimationFinished += OnAnimationFinished;
	}

	public override void OnExitState() {
		controller.OnAnimationFinished -= OnAnimationFinished;
		base.OnExitState();
	}

	public override void Update() {
		if (Game.input.ContainsTouchDown(target.screenRect)) {
			controller.lastTouched = target;
			Poke();
		}
		base.Update();
	}

	void Poke() {
		controller.activeCharacter = target;
		target.StartActionImmediately("anim-stupsrelaxed-stups-stupsrelaxed");
		target.QueueAction("anim-stupsrelaxed");
	}

	void OnAnimationFinished(Character character, string anim) {
		if (anim != "anim-stupsrelaxed-stups-stupsrelaxed") {
			return;
		}
		if (character.nextPlayerInViewDir == target) {
			Poke();
		}
		else if (character == target && !target.nextPlayerInViewDir) {
			GetComponentInParent<SubSceneState>().End();
		}
	}
}
