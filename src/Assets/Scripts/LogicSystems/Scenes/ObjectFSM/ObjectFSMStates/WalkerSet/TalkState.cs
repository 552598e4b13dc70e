/// <summary>
/// Runs the conversation through the Dialog component and switches each character between talking
/// and listening poses on its events. When the dialog ends, the ending type decides which character
/// leaves and when SwitchOff inverts the camera and restores the inside atmosphere. After the
/// dialog is over and the NPC is off screen, a 2 second delay follows. Then the NPC-leaves sad
/// ending ends the sub-scene, and every other ending returns to TalkApproachState for another
/// meeting. Handlers added on entry are removed on exit.
/// </summary>
public class TalkState : ObjectFSMState
{
	public Character player;
	public Character npc;
	public Dialog dialog;

	public SoundDefinition switchSound;

	/// <summary>
	/// Guards the off-screen check, so the delayed exit is scheduled only once per entry.
	/// </summary>
	private bool npcOutOfScreen = false;
	private DialogData.DialogEndingType endingType;
	private bool dialogFinished = false;

	public override void OnEnterState ()
	{
		base.OnEnterState ();

		npcOutOfScreen = false;
		dialogFinished = false;

		dialog.OnStartTalking += OnStartTalking;
		dialog.OnEndTalking += OnEndTalking;
		dialog.OnDialogEnded += OnDialogEnded;
		dialog.gameObject.SetActiveWithCheck (true);
		dialog.StartTalking (player, npc);
		GameScene.atmoManager.activeAtmo = AtmoType.Birds;
	}

	public override void Update ()
	{
		base.Update ();

		// For every ending the exit waits until the NPC is no longer visible, whichever character
		// walked away.
		if (dialogFinished && !npc.isVisible && !npcOutOfScreen) {
			npcOutOfScreen = true;
			this.DelayedAction (2f, () => {
				if (endingType == DialogData.DialogEndingType.NPCLeavePlayerSad) {
					SwitchOff ();

					player.QueueAction ("anim-talkpc-wait-talkpc");
					player.QueueAction ("anim-talkpc-talkpcsad");
					player.QueueAction ("anim-talkpcsad-wait-talkpcsad");
					player.QueueAction ("anim-talkpcsad");

					GetComponentInParent<SubSceneState> ().End ("talkfinished");
					return;
				};
				fsm.SetStateByType<TalkApproachState> ();
			});
		};
	}

	public override void OnExitState ()
	{
		dialog.OnStartTalking -= OnStartTalking;
		dialog.OnEndTalking -= OnEndTalking;
		dialog.OnDialogEnded -= OnDialogEnded;
		base.OnExitState ();
	}

	/// <summary>
	/// Stores the ending for the delayed check in Update and queues the leaving animations.
	/// SwitchOff is tied to the first queued action's callback or, for BothLeave, to a 4 second
	/// delay; NPCLeavePlayerSad leaves it to Update.
	/// </summary>
	private void OnDialogEnded (DialogData.DialogEndingType endingType)
	{
		this.endingType = endingType;

		if (endingType == DialogData.DialogEndingType.PlayerLeaveNPCSad) {
			npc.QueueAction ("anim-talknpc-wait-talknpc", () => {
				SwitchOff ();
			});
			npc.QueueAction ("anim-talknpc-talkpcsad");
			npc.QueueAction ("anim-talkpcsad-wait-talkpcsad");
			npc.QueueAction ("anim-talkpcsad");

			player.QueueAction ("anim-talkpc-wait-talkpc");
			player.QueueAction ("anim-talkpc-wait-talkpc");
			player.QueueAction ("anim-talkpc-wait-talkpc");
			player.QueueAction ("anim-talkpc-wait-talkpc");
			player.QueueAction ("anim-talknpc-turn-leave-walk");
			player.QueueAction ("anim-walk-loop-walk");
		}
		if (endingType == DialogData.DialogEndingType.PlayerLeaveNPCHappy) {
			player.QueueAction ("anim-talkpc-wait-talkpc", () => {
				SwitchOff ();
			});
			player.QueueAction ("anim-talkpc-wait-talkpc");
			player.QueueAction ("anim-talkpc-wait-talkpc");
			player.QueueAction ("anim-talknpc-turn-leave-walk");
			player.QueueAction ("anim-walk-loop-walk");
		}
		if (endingType == DialogData.DialogEndingType.BothLeave) {
			npc.QueueAction ("anim-talknpc-wait-talknpc");
			npc.QueueAction ("anim-talknpc-turn-leave-walk");
			npc.QueueAction ("anim-walk-loop-walk");
			this.DelayedAction (4f, () => {
				SwitchOff ();

				player.QueueAction ("anim-talknpc-turn-leave-walk");
				player.QueueAction ("anim-walk-loop-walk");
			});
		}
		if (endingType == DialogData.DialogEndingType.NPCLeavePlayerSad) {
			npc.QueueAction ("anim-talknpc-turn-leave-walk");
			npc.QueueAction ("anim-walk-loop-walk");
		}

		dialogFinished = true;
	}

	private void SwitchOff ()
	{
		switchSound.Play (GameScene.mainCamera.gameObject, 1f, 1f);
		GameScene.mainCamera.Invert ();
		GameScene.atmoManager.activeAtmo = AtmoType.Inside;
	}

	/// <summary>
	/// Dialog reports which character speaks; any character that is not the player gets the NPC
	/// talk animation.
	/// </summary>
	private void OnStartTalking (Character character)
	{
		if (character == player) {
			character.StartActionImmediately ("anim-talkpc-talk-talkpc");
		} else {
			character.StartActionImmediately ("anim-talknpc-talk-talknpc");
		}
	}

	private void OnEndTalking (Character character)
	{
		if (character == player) {
			character.StartActionImmediately ("anim-talkpc");
		} else {
			character.StartActionImmediately ("anim-talknpc");
		}
	}
}
