/*
 * Plays scripted conversations between a player and an NPC character. Each StartTalking call takes
 * the next DialogData and runs a coroutine that shows each line above its speaker for
 * secondsPerLine seconds. Listeners hear when each speaker starts and stops, and after the last
 * line they learn which ending the dialog has.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dialog : MonoBehaviour
{
	public List<DialogData> dialogs;
	public float secondsPerLine = 2f;

	public event Action<Character> OnStartTalking;
	public event Action<Character> OnEndTalking;
	public event Action<DialogData.DialogEndingType> OnDialogEnded;

	private int nextDialog = 0;

	public void StartTalking (Character player, Character npc)
	{
		// nextDialog goes up on every call and is never reset here, so a call after the last entry
		// throws ArgumentOutOfRangeException.
		StartCoroutine (Talk (dialogs [nextDialog++], player, npc));
	}

	private IEnumerator Talk (DialogData data, Character player, Character npc)
	{
		foreach (var line in data.lines) {
			var speaker = line.playerSpeaks ? player : npc;
			if (OnStartTalking != null)
				OnStartTalking (speaker);

			speaker.text.transform.position = speaker.textPosition.position;
			speaker.text.SetActive (true);
			speaker.text.GetComponentInChildren<LocalizedText> ().text = line.key;
			yield return new WaitForSeconds (secondsPerLine);
			speaker.text.SetActive (false);

			if (OnEndTalking != null)
				OnEndTalking (speaker);
		}

		if (OnDialogEnded != null)
			OnDialogEnded (data.endingType);
	}
}
