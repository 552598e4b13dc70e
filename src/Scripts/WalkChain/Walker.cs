/*
 * Plays a prefixed idle animation on start, and on Move plays a left or right walk animation
 * chosen by the sign of steps while tracking the step position.
 */
using UnityEngine;

public class Walker : MonoBehaviour {
	public int stepPos;
	public string animprefix;
	SpriteAnimationPlayer animationPlayer;

	void Awake() {
		animationPlayer = GetComponentInChildren<SpriteAnimationPlayer>();
	}

	void Start() {
		string targetAnimation = string.Format("anim-plugpuppet-walk-{0}-idle", animprefix);
		animationPlayer.Play(targetAnimation);
	}

	public bool IsMoving() {
		return animationPlayer.IsPlaying;
	}

	public void Move(int steps) {
		// Move throws while an animation plays, so callers must check IsMoving first.
		if (IsMoving()) {
			throw new UnityException("Can't move");
		}
		string targetAnimation = string.Format("anim-plugpuppet-walk-{0}-{1}", animprefix, steps < 0 ? "left" : "right");
		animationPlayer.Play(targetAnimation);
		// stepPos adds the full steps value although one animation plays; zero steps plays the
		// right walk.
		stepPos += steps;
	}
}
