/*
 * Drives a character that chases two physics pins the player throws around. Each pin drop sets the
 * chase target, and OnAnimationFinished picks the next walk, turn, stop or idle segment from the
 * distance to that target, using segment lengths measured on entry. Update nudges resting pins
 * near the screen edges and plays touch feedback. It also watches for both pins leaving the view:
 * the first time on one side the camera jumps a screen over, later times lead to DelayedCut, and
 * pins lost on opposite sides end the sub-scene at once.
 */
using UnityEngine;

public class WalkSceneState : ObjectFSMState
{
	public Pin pin1;
	public Pin pin2;
	public Character character;
	public GameObject pinsOnGround;

	private Pin primaryPin;
	private Pin otherPin;

	/// <summary>
	/// Target of the chase; it stays null until a pin is dropped, which keeps both the cut check in
	/// Update and the chase planning idle.
	/// </summary>
	private Pin lastDroppedPin;

	/// <summary>
	/// Horizontal travel of one start-walk plus one stop segment, the shortest walk worth starting.
	/// </summary>
	private float minWalkDist;
	private float stopDist;
	private float walkLoopDist;

	private Direction delayedCutDirection;

	/// <summary>
	/// Set when a cut is due while the character is still on screen; the next pin drop then arms
	/// the cut.
	/// </summary>
	private bool waitForDelayedCut = false;
	private bool pinDroppedForDelayedCut = false;
	private bool delayedCutStarted = false;

	private int cutCount = 0;

	public override void OnEnterState ()
	{
		base.OnEnterState ();

		// Segment lengths come from the x of each animation's GetAddedWorldOffsets(0), made
		// positive so they hold for either facing.
		stopDist = Mathf.Abs (GameScene.animationManager.GetAnimationByName ("anim-walk-stop-side").GetAddedWorldOffsets (0).x);
		walkLoopDist = Mathf.Abs (GameScene.animationManager.GetAnimationByName ("anim-walk-loop-walk").GetAddedWorldOffsets (0).x);
		float sideLoopDist = Mathf.Abs (GameScene.animationManager.GetAnimationByName ("anim-side-leave-walk").GetAddedWorldOffsets (0).x);

		minWalkDist = sideLoopDist + stopDist;

		character.QueueAction ("anim-sexchange-crouch-reverse");
		character.QueueAction ("anim-sexchange-turn-reverse");
		character.QueueAction ("anim-sexchange-idle");

		pin1.gameObject.SetActiveWithCheck (true);
		pin1.physicObj.isKinematic = false;

		pin2.gameObject.SetActiveWithCheck (true);
		pin2.physicObj.isKinematic = false;
		
		character.animationController.OnAnimationFinished += OnAnimationFinished;

		pin1.OnDropped += OnPinDropped;
		pin2.OnDropped += OnPinDropped;

		GameScene.mainCamera.SetFollowTarget (null);
	}

	public override void OnExitState ()
	{
		character.animationController.OnAnimationFinished -= OnAnimationFinished;
		pin1.OnDropped -= OnPinDropped;
		pin2.OnDropped -= OnPinDropped;
		pin1.gameObject.SetActiveWithCheck (false);
		pin2.gameObject.SetActiveWithCheck (false);

		base.OnExitState ();
	}

	bool IsVisibleInCamera (Pin pin)
	{
		Vector3 viewportPoint = GameScene.mainCamera.cam.WorldToViewportPoint (pin.physicObj.transform.position);
		return viewportPoint.x >= 0f && viewportPoint.x <= 1f;
	}

	bool IsRightOfCamera (Pin pin)
	{
		return GameScene.mainCamera.cam.WorldToViewportPoint (pin.physicObj.transform.position).x > 1f;
	}

	bool IsLeftOfCamera (Pin pin)
	{
		return GameScene.mainCamera.cam.WorldToViewportPoint (pin.physicObj.transform.position).x < 0f;
	}

	public override void Update ()
	{
		// Touch feedback only plays while the character stands idle with nothing queued.
		if (!character.animationController.HasAnimationsInQueue ()) {
			if (character.currentAction == "anim-side" || character.currentAction == "anim-sexchange-idle") {
				float height = 0.9f;
				Rect r = character.screenRect;
				// Shrinks the hit area to 90% of the character's height by removing the first 10%
				// from the y origin.
				r.y += r.height * (1f - height);
				r.height *= height;
				bool down = Game.input.ContainsTouchDown (r, true);
				if (down) {
					string action = character.currentAction;
					// Random.Range with ints excludes the max, so this picks feedback variant 1, 2
					// or 3, then re-queues the idle action.
					character.StartActionImmediately (action + "-feedback" + UnityEngine.Random.Range (1, 4));
					character.QueueAction (action);
				}
			}
		}

		ClampPinSpeedIfOutOfView (pin1);
		ClampPinSpeedIfOutOfView (pin2);

		// A pin must have been dropped at least once; until then, pins that start off view do not
		// trigger a cut.
		if (!IsVisibleInCamera (pin1) && !IsVisibleInCamera (pin2) && !waitForDelayedCut && lastDroppedPin) {
			bool pin1Right = IsRightOfCamera (pin1);
			bool pin2Right = IsRightOfCamera (pin2);
			bool pin1Left = IsLeftOfCamera (pin1);
			bool pin2Left = IsLeftOfCamera (pin2);
			if ((pin1Right && pin2Right) || (pin1Left && pin2Left)) {
				cutCount++;
				if (cutCount == 1) {
					GameScene.mainCamera.transform.position += GameScene.mainCamera.worldSize.x * (pin1Left ? Vector3.left : Vector3.right);
					GameScene.mainCamera.Invert ();
					Game.input.ReleaseAllInput ();
				} else {
					// While the character is visible, the cut waits for a pin drop and for the
					// character to leave the view; otherwise it is armed at once.
					if (character.isVisible) {
						waitForDelayedCut = true;
					} else {
						pinDroppedForDelayedCut = true;
					}
					delayedCutDirection = (pin1Left ? Direction.Left : Direction.Right);
				}
			} else {
				fsm.SetStateByType<TalkApproachState> ();
				GetComponentInParent<SubSceneState> ().End ("shitfinished");
			}
		}

		if (pinDroppedForDelayedCut && !delayedCutStarted && !character.isVisible) {
			delayedCutStarted = true;
			this.DelayedAction (1.2f, DelayedCut);
		}

		AddForces (pin1);
		AddForces (pin2);

		base.Update ();
	}

	private void ClampPinSpeedIfOutOfView (Pin pin)
	{
		if (!IsVisibleInCamera (pin)) {
			Vector2 vel = pin.physicObj.velocity;
			// Caps horizontal speed at 7 and keeps its sign, e.g. -12 becomes -7 and 3 stays 3;
			// vertical speed is untouched.
			vel.x = Mathf.Sign (vel.x) * Mathf.Min (Mathf.Abs (vel.x), 7f);
			pin.physicObj.velocity = vel;
		}
	}

	private void AddForces (Pin pin)
	{
		if (!pin) {
			return;
		}

		Vector3 sp = GameScene.mainCamera.cam.WorldToViewportPoint (pin.physicObj.transform.position);
		// Viewport bands: touch means within 0.05 of an edge, out means 0.05 to 0.2 past it, and
		// very end means more than 1.9 from x = 0 on either side.
		bool touchRight = (sp.x > 0.95f && sp.x < 1.05);
		bool touchLeft = (sp.x < 0.05f && sp.x > -0.05);
		bool outRight = (sp.x > 1.05 && sp.x < 1.2f);
		bool outLeft = (sp.x < -0.05f && sp.x > -0.2);
		bool veryEndRight = sp.x > 1.9f;
		bool veryEndLeft = sp.x < -1.9f;

		// Only the last dropped pin is kicked, and only when it is nearly at rest and at least 0.8
		// s have passed since its last kick. The time is stamped even when no band matched, so
		// these checks run at most every 0.8 s.
		if (!delayedCutStarted && (Time.time - pin.lastForceTime) > 0.8f) {
			if (pin.physicObj.velocity.magnitude < 0.1f && pin == lastDroppedPin) {
				// A pin at the right edge or just past the left edge gets an up-left kick with
				// positive torque; the mirror case below kicks up-right.
				if (touchRight || outLeft) {
					pin.physicObj.AddTorque (50);
					pin.physicObj.AddForce (new Vector3 (-300, 300, 0));
				}
				if (touchLeft || outRight) {
					pin.physicObj.AddTorque (-50);
					pin.physicObj.AddForce (new Vector3 (300, 300, 0));
				}
				pin.lastForceTime = Time.time;
			}
		}

		if (veryEndRight) {
			pin.physicObj.AddForce (new Vector3 (-10, 0, 0));
		}
		if (veryEndLeft) {
			pin.physicObj.AddForce (new Vector3 (10, 0, 0));
		}
	}

	private void OnPinDropped (Pin droppedPin)
	{
		// While a cut waits, any drop arms it; once the cut has started, drops no longer change
		// the target.
		if (waitForDelayedCut) {
			pinDroppedForDelayedCut = true;
		}

		if (delayedCutStarted) {
			return;
		}

		lastDroppedPin = droppedPin;
	}

	private void OnAnimationFinished (string anim)
	{
		// Plans one segment at a time: the next animation is chosen only when the queue is empty
		// and a target exists.
		if (!lastDroppedPin || character.animationController.HasAnimationsInQueue ()) {
			return;
		}

		Vector3 charpos = character.transform.position + character.GetQueuedAnimWorldOffset ();
		Vector3 pos = lastDroppedPin.lastCollisionPos;
		// During a pending cut the target becomes a point 100 units past the camera in the cut
		// direction, so the character walks off that side.
		if (waitForDelayedCut) {
			pos = GameScene.mainCamera.transform.position + Vector3.right * (int)delayedCutDirection * 100;
		}
		float distToTarget = (pos.x - charpos.x) * (int)character.queueEndLookDir;

		float offsetDir = 0.4f;

		// A 0.4 dead zone around the character's current x leaves dir at None. For example, with
		// the character at 2, a target at 2.3 gives None and a target at 2.5 gives Right.
		bool left = pos.x < character.transform.position.x - offsetDir;
		bool right = pos.x > character.transform.position.x + offsetDir;

		Direction dir = Direction.None;
		if (right) {
			dir = Direction.Right;
		}
		if (left) {
			dir = Direction.Left;
		}

		if (anim == "anim-sexchange-idle") {
			if (character.queueEndLookDir != dir) {
				character.QueueAction ("anim-sexchange-idle-turn-side");
			} else {
				character.QueueAction ("anim-sexchange-idle-side");
			}
		} else if (anim.EndsWith ("-walk")) {
			// Stops when the remaining distance is less than one more loop plus the stop.
			bool stop = distToTarget < stopDist + walkLoopDist;
			if (stop) {
				character.QueueAction ("anim-walk-stop-side");
			} else if (character.queueEndLookDir != dir && dir != Direction.None) {
				character.QueueAction ("anim-walk-turn-walk");
			} else {
				character.QueueAction ("anim-walk-loop-walk");
			}
		} else if (anim.EndsWith ("-side")) {
			// Turning takes priority over starting to walk; walking starts only when the target is
			// farther than minWalkDist.
			bool start = distToTarget > minWalkDist;
			if (character.queueEndLookDir != dir && dir != Direction.None) {
				character.QueueAction ("anim-side-turn-side");
			} else if (start) {
				character.QueueAction ("anim-side-leave-walk");
			} else {
				character.QueueAction ("anim-side");
			}
		}
	}

	private void DelayedCut ()
	{
		pin1.gameObject.SetActive (false);
		pin2.gameObject.SetActive (false);

		if (character.queueEndAction == "anim-walk-stop-side") {
			character.QueueAction ("anim-side-leave-walk");
		}
		if (character.queueEndLookDir != delayedCutDirection) {
			character.QueueAction ("anim-walk-turn-walk");
		}

		character.QueueAction ("anim-walk-loop-walk");
		character.QueueAction ("anim-walk-loop-walk");
		character.QueueAction (character.queueEndLookDir == Direction.Left ? "anim-walk-stop-turn-sexchange-idle" : "anim-walk-stop-sexchange-idle", () => {
			pinsOnGround.SetActive (false);
		});

		character.QueueAction ("anim-sexchange-plugpins");
		character.QueueAction ("anim-sexchange-idlewait", () => {
			fsm.SetStateByType<TalkApproachState> ();
			GetComponentInParent<SubSceneState> ().End ("shitfinished");
		});

		// The camera jumps to where the queued animations will leave the character and keeps its
		// own z.
		Vector3 charpos = character.transform.position + character.GetQueuedAnimWorldOffset ();
		GameScene.mainCamera.transform.position = new Vector3 (charpos.x, charpos.y, GameScene.mainCamera.transform.position.z);
		GameScene.mainCamera.Invert ();
		Game.input.ReleaseAllInput ();

		pinsOnGround.SetActive (true);
		pinsOnGround.transform.position = charpos;
		if (character.queueEndLookDir == Direction.Right) {
			pinsOnGround.transform.localScale = new Vector3 (-1f, 1f, 1f);
		}
	}
}
