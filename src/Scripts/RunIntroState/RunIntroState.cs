/*
 * Runs a touch-driven intro as a state-machine state. A running character waits for a tap or an
 * outside click or swipe to turn, runs off screen, then reappears to hit a wall and lie down. It
 * then waits for input to get up, and for more input to walk off again. The waitFor flags mark
 * which input phase is live, and callbacks queued with actions arm the next phase. On the second
 * wall hit, control passes to the door character. The late-frame tick shifts the camera follow
 * offset while moveOffset is set, and the third off-screen exit ends the sub-scene.
 */
using UnityEngine;

public class RunIntroState : ObjectFSMState {
	/// <summary>
	/// The character whose input and animations are handled now; it starts as runCharacter and
	/// switches to doorCharacter on the second wall hit.
	/// </summary>
	Character activeCharacter;

	public Character runCharacter;
	public Character doorCharacter;

	bool waitForTurn;
	bool waitForLeaveSceen;
	bool waitForWalk;
	bool moveOffset;
	float moveSpeed;

	/// <summary>
	/// Counts off-screen exits; 2 selects both the door handover on the wall hit and the sub-scene
	/// end on the next exit.
	/// </summary>
	int walkLeaveCount;
	int stupsCount;
	int turnCount;

	bool isTurning;

	int maxStupsCount = 10;
	int maxTurnCount = 4;

	public override void OnEnterState() {
		activeCharacter = runCharacter;

		// Both characters are subscribed from the start so the wall-hit event still arrives after
		// activeCharacter switches; OnExitState removes exactly these handlers.
		doorCharacter.animationController.OnAnimationEvent += OnAnimationEvent;
		runCharacter.animationController.OnAnimationEvent += OnAnimationEvent;
		activeCharacter.StartActionImmediately("anim-run-loop-run");
		GameScene.mainCamera.SetFollowTarget(activeCharacter.transform);

		FrameTickManager.OnLateFrameTick += HandleOnLateFrameTick;

		waitForTurn = true;
		waitForLeaveSceen = false;
		waitForWalk = false;
		base.OnEnterState();
	}

    public override void OnExitState() {
		doorCharacter.animationController.OnAnimationEvent -= OnAnimationEvent;
		runCharacter.animationController.OnAnimationEvent -= OnAnimationEvent;
		FrameTickManager.OnLateFrameTick -= HandleOnLateFrameTick;
		base.OnExitState();
	}

	/// <summary>
	/// While moving off, the camera follow offset moves against the look direction by a growing
	/// amount each tick: 20, then 25, 30 and so on, in animation pixels converted at 80. Otherwise
	/// the offset and speed reset.
	/// </summary>
	void HandleOnLateFrameTick () {
		if (moveOffset) {
			moveSpeed = Mathf.Max(20f, moveSpeed);
			activeCharacter.cameraFollowOffset -= activeCharacter.lookDirVector * TransformUtils.AnimationPixelsToWorld(moveSpeed, 80); 
			moveSpeed += 5f;
		}
		else {
			activeCharacter.cameraFollowOffset = Vector2.zero;
			moveSpeed = 0f;
		}
	}


	public override void Update() {
		bool stupRelease = false;
		if (waitForTurn || isTurning) {
			stupRelease = Game.input.ContainsTouchDown(activeCharacter.screenRect);
		}
		
		// Tapping the character counts turns. With maxTurnCount 4, taps one to three queue a turn
		// in place that re-arms waitForTurn when done. The fourth tap sets relaxedLimitReach,
		// which leaves the screen like an outside click does.
		if (waitForTurn) {
			var outsideClick = Game.input.ContainsClick(SpriteUtils.GetRect(activeCharacter.lookDir == Direction.Right ? RectExtensionType.RightOfDirect : RectExtensionType.LeftOfDirect, activeCharacter.screenRect));
			var outsideSwipe = Game.input.CheckSwipe(activeCharacter.lookDir == Direction.Right ? Vector3.left : Vector3.right, activeCharacter.screenRect, SwipeMode.OutOrOver);

			bool relaxedLimitReach = false;
			if (stupRelease) {
				waitForTurn = false;
				turnCount ++;
				if (turnCount < maxTurnCount) {
					isTurning = true;
					activeCharacter.QueueAction("anim-run-turn-run", () => {
						waitForTurn = true;
						isTurning = false;
					});				
					activeCharacter.QueueAction("anim-run-loop-run");	
				}
				else {
					relaxedLimitReach = true;
				}		
			}
			
			// Input on the facing side, or the tap limit, queues a turn with the camera locked and
			// a run; the callback on the run loop arms the off-screen check.
			if (outsideSwipe || outsideClick || relaxedLimitReach) {
				waitForTurn = false;
				activeCharacter.QueueAction("anim-run-turn-run-lockcamera");
				activeCharacter.QueueAction("anim-run-loop-run", () => {
					waitForLeaveSceen = true;
				});
			}			

			// Input on the other side runs on without turning; moveOffset makes the late tick push
			// the camera offset along.
			var backwardClick = Game.input.ContainsClick(SpriteUtils.GetRect(activeCharacter.lookDir == Direction.Left ? RectExtensionType.RightOfDirect : RectExtensionType.LeftOfDirect, activeCharacter.screenRect));
			var backwardSwipe = Game.input.CheckSwipe(activeCharacter.lookDir == Direction.Left ? Vector3.left : Vector3.right, activeCharacter.screenRect, SwipeMode.OutOrOver);

			if (backwardSwipe || backwardClick) {
				waitForTurn = false;
				moveOffset = true;
				activeCharacter.QueueAction("anim-run-loop-run", () => {
					waitForLeaveSceen = true;
				});
			}
		}

		// Once the character is out of view, the counters reset and the camera stops following.
		// After one second the third exit ends the sub-scene; otherwise the character is placed
		// for a run-in that ends against a wall.
		if (waitForLeaveSceen && !activeCharacter.isVisible) {
			turnCount = 0;
			moveOffset = false;
			waitForLeaveSceen = false;
			OnAnimationEvent("lockcamera");
			this.DelayedAction(1f, () => {
				if (walkLeaveCount == 2) {
					GameScene.lastSceneDirection = activeCharacter.lookDir;
					GetComponentInParent<SubSceneState>().End();
				}
				
				activeCharacter.QueueAction("anim-run-loop-run");
				activeCharacter.QueueAction("anim-run-loop-run");
				activeCharacter.QueueAction("anim-run-loop-run");
				activeCharacter.QueueAction("anim-run-hitwall-lie");
				activeCharacter.QueueAction("anim-lie", () => {
					GameScene.mainCamera.SetFollowTarget(activeCharacter.transform);
				});
				walkLeaveCount++;
				// Faces the character away from the camera centre on the side where it left.
				activeCharacter.lookDir = activeCharacter.transform.position.x - GameScene.mainCamera.transform.position.x > 0 ? Direction.Right : Direction.Left;
				// Places the character so that the queued animation offset, added to this
				// position, brings it to the camera's x and y.
				Vector3 nextPosition = new Vector3(GameScene.mainCamera.transform.position.x, GameScene.mainCamera.transform.position.y, 0f) - activeCharacter.GetQueuedAnimWorldOffset();
				activeCharacter.transform.position = nextPosition;
			});
		}

		// Only reacts once lying is both playing and the last queued action, so input during the
		// wall-hit sequence is ignored.
		if (activeCharacter.currentAction == "anim-lie" && activeCharacter.queueEndAction == "anim-lie") {
			var swipeUp = Game.input.CheckSwipe(Vector3.up, activeCharacter.screenRect, SwipeMode.OutOrOver);
			var clickUp = Game.input.ContainsClick(SpriteUtils.GetRect(RectExtensionType.AboveDirect, activeCharacter.screenRect));
			var stupFingersUp = Game.input.ContainsTouchDown(activeCharacter.screenRect);

			var relaxedLimitReach = false;
			if (stupFingersUp) {
				// Taps play a random feedback, numbered 1 to 3 because Random.Range with ints
				// excludes 4. The first ten taps do this, and the eleventh acts like a swipe up to
				// get the character up.
				if (stupsCount < maxStupsCount) {
					stupsCount ++;
					activeCharacter.StartActionImmediately("anim-lie-feedback" + UnityEngine.Random.Range(1, 4) + "-lie");
					activeCharacter.QueueAction("anim-lie");
				} 
				else {
					relaxedLimitReach = true;
				}		
			}

			if (swipeUp || clickUp || relaxedLimitReach) {
				stupsCount = 0;
				activeCharacter.QueueAction("anim-lie-getup-side");
				activeCharacter.QueueAction("anim-side", () => {
					waitForWalk = true;
				});
			}
		}

		if (waitForWalk) {
			var forwardClick = Game.input.ContainsClick(SpriteUtils.GetRect(activeCharacter.lookDir == Direction.Right ? RectExtensionType.RightOfDirect : RectExtensionType.LeftOfDirect, activeCharacter.screenRect));
			var forwardSwipe = Game.input.CheckSwipe(activeCharacter.lookDir == Direction.Right ? Vector3.left : Vector3.right, activeCharacter.screenRect, SwipeMode.OutOrOver);

			var backwardClick = Game.input.ContainsClick(SpriteUtils.GetRect(activeCharacter.lookDir == Direction.Left ? RectExtensionType.RightOfDirect : RectExtensionType.LeftOfDirect, activeCharacter.screenRect));
			var backwardSwipe = Game.input.CheckSwipe(activeCharacter.lookDir == Direction.Right ? Vector3.right : Vector3.left, activeCharacter.screenRect, SwipeMode.OutOrOver);

			var stupFingersForward = Game.input.ContainsTouchDown(activeCharacter.screenRect);

			// Input on either side starts walking off; forward input first queues a turn. The
			// final run loop re-arms waitForTurn, so the cycle repeats.
			if (backwardClick || backwardSwipe || forwardClick || forwardSwipe) {
				waitForWalk = false;
				if (forwardClick || forwardSwipe) {
					activeCharacter.QueueAction("anim-side-turn-side");
				}

				activeCharacter.QueueAction("anim-side-leave-walk");
				activeCharacter.QueueAction("anim-walk-speedup-run");
				activeCharacter.QueueAction("anim-run-loop-run", () => {
					waitForTurn = true;
				});
			}
			else if (stupFingersForward) {
				activeCharacter.StartActionImmediately("anim-side-feedback" + UnityEngine.Random.Range(1, 4));
				activeCharacter.QueueAction("anim-side");
			}
		}

		base.Update();
	}

	/// <summary>
	/// Handles animation events from both characters. "lockcamera" stops the camera following, and
	/// "action-hitwall" shakes it.
	/// </summary>
	void OnAnimationEvent(string eventName) {
		if (eventName == "lockcamera") {
			GameScene.mainCamera.SetFollowTarget(null);
		}
		
		if (eventName == "action-hitwall") {
			GameScene.mainCamera.Shake(0.8f);
			// On the second wall hit by the runner, the door character is placed beside it and
			// faces the other way. It then takes over as activeCharacter: it walks out and speeds
			// into a run that re-arms waitForTurn.
			if (walkLeaveCount == 2 && activeCharacter == runCharacter) {
				var doorCharacterPosition = new Vector2(142f, 260f);

				// Worked values: (142, 260) + (-80, -104) gives (62, 156) in animation pixels. The
				// x part is then multiplied by the negated look-direction value, and the result is
				// set 0.1 further along z.
				var doorCharacterMove = new Vector2(1f, 1.3f) * -80f;
				var additionalDoorMove = doorCharacterPosition + doorCharacterMove;
				additionalDoorMove.x *= -(int)activeCharacter.lookDir;
				doorCharacter.transform.position = activeCharacter.transform.position + TransformUtils.AnimationPixelsToWorld(additionalDoorMove, 80) + Vector3.forward * 0.1f;
				
				GameScene.mainCamera.SetFollowTargetSmooth(doorCharacter.transform);

				doorCharacter.lookDir = (Direction)(-(int)activeCharacter.lookDir);
				activeCharacter = doorCharacter;
				activeCharacter.StartActionImmediately("anim-door-walk");
				activeCharacter.QueueAction("anim-walk-loop-walk");
				activeCharacter.QueueAction("anim-walk-speedup-run");
				activeCharacter.QueueAction("anim-run-loop-run", () => {
						waitForTurn = true;
				});
			}
		}
	}
}
