/*
 * Sets up the meeting between player and NPC. The camera follows the player, the player gets a
 * walk queue that ends in a talk pose, and the NPC is placed facing the point where that queue
 * ends. Once both characters are idle, the FSM moves to TalkState.
 */
using UnityEngine;

public class TalkApproachState : ObjectFSMState
{
	public Character player;
	public Character npc;

	private bool started = false;

	private float distance = 189;

	public override void OnEnterState ()
	{
		GameScene.mainCamera.SetFollowTarget (player.transform);
		GameScene.mainCamera.isInverted = true;

		npc.isFemale = !player.isFemale;

		// Only the first entry cuts in immediately; on a later entry the walk is appended, so the
		// player's current animation finishes first.
		if (!started) {
			player.StartActionImmediately ("anim-walk-loop-walk");
		} else {
			player.QueueAction ("anim-walk-loop-walk");
		}
		started = true;

		player.QueueAction ("anim-walk-loop-walk");
		player.QueueAction ("anim-walk-loop-walk");
		player.QueueAction ("anim-walk-loop-walk");
		player.QueueAction ("anim-walk-stop-talkpc");
		player.QueueAction ("anim-talkpc-switch-talkpc");
		player.QueueAction ("anim-talkpc");

		// Negating the direction's int value turns the NPC opposite to the player's final facing,
		// so the two face each other.
		npc.lookDir = (Direction)(-(int)player.queueEndLookDir);
		npc.StartActionImmediately ("anim-talknpc");

		player.animationRenderer.flipShadow = player.queueEndLookDir == Direction.Right;
		npc.animationRenderer.flipShadow = npc.lookDir == Direction.Right;

		Vector3 playerOffset = player.GetQueuedAnimWorldOffset ();
		Vector3 pos = player.transform.position + playerOffset;
		pos -= npc.GetQueuedAnimWorldOffset ();
		// Places the NPC, after its own queued offset, 189 animation pixels ahead of the player's
		// end point in the player's facing direction.
		pos.x -= TransformUtils.AnimationPixelsToWorld (distance * (int)npc.lookDir, 80f);
		npc.transform.position = pos;

		base.OnEnterState ();
	}

	public override void OnExitState ()
	{
		base.OnExitState ();
	}

	public override void Update ()
	{
		if (!player.IsBusy && !npc.IsBusy) {
			fsm.SetStateByType<TalkState> ();
		}

		base.Update ();
	}
}
