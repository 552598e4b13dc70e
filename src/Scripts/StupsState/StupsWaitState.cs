/*
 * A character's waiting state in a chain of pokes. A touch on the character's screen rect, or a
 * poke from a neighbour, makes it the active, camera-followed character and plays the poke
 * animation. When any character's poke animation finishes, every waiting state hooked to the
 * shared controller checks whether to pass the poke on or end the sub-scene.
 */
using UnityEngine;

public class StupsWaitState : ObjectFSMState<Character> {
	public StupsController controller;
	Character pokedBy; // whose poke reached this one, null when touched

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
			Poke(null);
		}
		base.Update();
	}

	void Poke(Character by) {
		pokedBy = by;
		controller.activeCharacter = target;
		GameScene.mainCamera.SetFollowTarget(target.transform);
		target.StartActionImmediately("anim-stupsrelaxed-stups-stupsrelaxed");
		target.QueueAction("anim-stupsrelaxed");
	}

	void OnAnimationFinished(Character character, string anim) {
		if (anim != "anim-stupsrelaxed-stups-stupsrelaxed") {
			return;
		}
		var characterState = character.fsm.currentState as StupsWaitState;
		// The poke passes to the character the finisher faces, unless that character poked the
		// finisher, which stops two facing characters from poking each other back and forth; if no
		// one can be reached, or the only one faced is whoever poked it, the sub-scene ends.
		if (character.nextPlayerInViewDir == target && !(characterState && characterState.pokedBy == target)) {
			Poke(character);
		}
		else if (character == target && (!target.nextPlayerInViewDir || target.nextPlayerInViewDir == pokedBy)) {
			GetComponentInParent<SubSceneState>().End();
		}
	}
}
