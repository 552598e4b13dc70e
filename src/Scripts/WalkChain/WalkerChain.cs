/*
 * Moves a chain of walkers one step at a time, from taps beside an interaction area or sideways
 * pulls on grabbed walker bodies. Once the step count reaches cameraMoveStepCount in either
 * direction, the fourth character is set up: going left tweens the camera and places it, going
 * right walks it in. When the step count then equals the fourth character's step position, its
 * impact animations play, physicalObject toggles around the impact, and the prefab instance
 * finishes.
 */
using UnityEngine;

public class WalkerChain : MonoBehaviour {
	public int cameraMoveStepCount = 5;
	public int targetStepCount = 5;
	public SoundDefinition plugSound;
	public GameObject physicalObject;
	public Character fourth;
	public BoxCollider2D interactionArea;

	Walker[] walkers;
	AnimationPrefabInstance prefabInstance;

	int stepCount;
	bool cameraMoved;
	bool atFinalPosition;
	Vector3 offsetPerStep;

	int fourthStepPos;

	void Start() {
		prefabInstance = GetComponent<AnimationPrefabInstance>();
		walkers = GetComponentsInChildren<Walker>();
		// World offset of one step, taken from the fourth walker's right-walk animation; it is
		// used to shift the camera and the fourth character.
		offsetPerStep = SpriteUtils.GetAddedWorldOffsets(GameScene.animationManager.GetAnimationByName("anim-plugpuppet-walk-fourth-right"), 0);

		fourth.animationController.OnAnimationEvent += OnAnimationEvent;
	}

	void OnDestroy() {
		if (fourth) {
			fourth.animationController.OnAnimationEvent -= OnAnimationEvent;		
		}
	}

	void Update() {
		bool clickLeft = false;
		bool clickRight = false;
		// Side taps count only when the pointer is not over a grabbable object.
		if (!PhysicsTouchInput.IsMouseOverGrabbable) {
			var rect = SpriteUtils.GetScreenRectFromWorldMinMax(interactionArea.bounds.min, interactionArea.bounds.max, GameScene.mainCamera.cam);
			clickLeft = Game.input.ContainsTouch(SpriteUtils.GetRect(RectExtensionType.LeftOfDirect, rect));
			clickRight = Game.input.ContainsTouch(SpriteUtils.GetRect(RectExtensionType.RightOfDirect, rect));
		}

		// No input is taken while any walker is animating, which also keeps Walker.Move from
		// throwing.
		if (IsMoving()) {
			return;
		}

		if (!atFinalPosition) {
			int moveBySwipe = 0;
			// Each finger grabbing a walker body adds ±1 when the joint's horizontal reaction
			// force exceeds 20.
			for (int i = 0; i < Game.input.fingerIds.Count; i ++) {
				PhysicsGrabObject grab = PhysicsTouchInput.GetGrabObject(Game.input.GetTouchReference(Game.input.fingerIds[i]));
				if (grab && grab.joint && grab.joint.connectedBody.GetComponentInParent<Walker>()) {
					Vector3 force = grab.joint.GetReactionForce(0.2f);
					if (Mathf.Abs(force.x) > 20f) {
						moveBySwipe += (int)Mathf.Sign(force.x);
					}
				}
			}
			if (clickRight) {
				moveBySwipe ++;
			}
			if (clickLeft) {
				moveBySwipe --;
			}

			// All inputs collapse to one step. Example: two fingers pulling right plus a left tap
			// give 2 − 1 = 1, so every walker steps right once.
			if (Mathf.Abs(moveBySwipe) > 0) {
				moveBySwipe = (int)Mathf.Sign(moveBySwipe);

				for (int i = 0; i < walkers.Length; i ++) {
					walkers[i].Move(moveBySwipe);
				}
				stepCount += moveBySwipe;
			}
		}


		// Runs once, at the first moment the chain is cameraMoveStepCount steps from the start.
		if (!cameraMoved && Mathf.Abs(stepCount) >= cameraMoveStepCount) {
			cameraMoved = true;
			if (stepCount < 0) {
				// Going left, the camera x tweens over 3 seconds to targetStepCount step offsets
				// against offsetPerStep. The fourth character jumps there too, and its step
				// position becomes −targetStepCount.
				var targetCameraPosition = (GameScene.mainCamera.transform.position + (offsetPerStep * targetStepCount * Mathf.Sign(stepCount))).x;
				LeanTween.moveX(GameScene.mainCamera.gameObject, targetCameraPosition, 3f).setEase(LeanTweenType.easeInOutCubic);
				fourth.QueueAction("anim-fourth-idle");
				fourth.transform.position += -(offsetPerStep * targetStepCount);
				fourthStepPos = -targetStepCount;
			}
			else {
				// Going right, the fourth character walks in and waits; the chain must come back
				// to step 0 to meet it.
				fourth.QueueAction("anim-walk-loop-walk");
				fourth.QueueAction("anim-walk-loop-walk");
				fourth.QueueAction("anim-walk-loop-walk");
				fourth.QueueAction("anim-walk-loop-walk");
				fourth.QueueAction("anim-walk-stop-fourth");
				fourth.QueueAction("anim-fourth-idle");
				fourthStepPos = 0;
			}

			var offset1 = SpriteUtils.GetAddedWorldOffsets(GameScene.animationManager.GetAnimationByName("anim-fourth-beforeimpact"), 0);
			var offset2 = SpriteUtils.GetAddedWorldOffsets(GameScene.animationManager.GetAnimationByName("anim-fourth-impact"), 0);
			var offset3 = SpriteUtils.GetAddedWorldOffsets(GameScene.animationManager.GetAnimationByName("anim-fourth-afterimpact"), 0);
			var offset = offset1 + offset2 + offset3;
			// Shifts the fourth character back by its queued animation offset and by the summed
			// impact offsets, adding their x and subtracting their y.
			fourth.transform.position += -new Vector3(-offset.x, offset.y, 0f) - fourth.GetQueuedAnimWorldOffset();
		}

		// Fires once, when the chain meets the fourth character, and blocks further stepping.
		if (!atFinalPosition && cameraMoved && stepCount == fourthStepPos) {
			atFinalPosition = true;
			this.DelayedAction(0.5f, () => {
				// The callbacks queued with these actions hide physicalObject after the pre-impact
				// animation and show it after the impact. After the post-impact animation, the
				// prefab instance finishes 0.5 seconds later.
				fourth.QueueAction("anim-fourth-beforeimpact", () => {
					physicalObject.SetActive(false);
				});
				fourth.QueueAction("anim-fourth-impact", () => {
					physicalObject.SetActive(true);
				});
				fourth.QueueAction("anim-fourth-afterimpact", () => {
					this.DelayedAction(0.5f, () => {
						prefabInstance.Finish();
					});
				});
				fourth.QueueAction("anim-fourth-plugged");
			});
		}
	}

	void OnAnimationEvent(string obj) {

	}

	/// <summary>
	/// True while any walker's animation is playing.
	/// </summary>
	bool IsMoving() {
		for (int i = 0; i < walkers.Length; i ++) {
			if (walkers[i].IsMoving()) {
				return true;
			}
		}
		return false;
	}
}
