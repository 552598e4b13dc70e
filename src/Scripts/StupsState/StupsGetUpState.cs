using UnityEngine;

public class StupsGetUpState : ObjectFSMState {
	
	public StupsController controller;

	public override void OnEnterState() {
		base.OnEnterState();

		// Faces the direction the previous scene ended in, or right when none is set.
		if (GameScene.lastSceneDirection != Direction.None) {
			controller.characters[0].lookDir = GameScene.lastSceneDirection;
		}
		else {
			controller.characters[0].lookDir = Direction.Right;
		}

		controller.characters[0].StartActionImmediately("anim-lie");
		controller.characters[0].QueueAction("anim-lie-getup-side");
		controller.characters[0].QueueAction("anim-side-leave-walk");

		GameScene.mainCamera.SetFollowTarget(controller.characters[0].transform);

		// Switching on at once lets the approach state queue its walk after these get-up actions.
		fsm.SetStateByType<StupsApproachState>();
	}
	
	public override void OnExitState() {
		base.OnExitState();
	}
}
