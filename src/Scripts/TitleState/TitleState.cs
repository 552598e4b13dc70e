/*
 * Shows the title image with the trigger text hidden and waits for a left mouse press. It then
 * plays the first switch sound and raises onFinish.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class TitleState : MonoBehaviour {
	public UnityEvent onFinish;
	public Image title;
	public Text triggerText;
	string[] triggerTextStringSplit;
	public SoundDefinition switchSound1;
	public SoundDefinition switchSound2;

	public void StartSequence() {
		StartCoroutine(StartSequence_Coroutine());
	}

	IEnumerator StartSequence_Coroutine() {
		title.enabled = true;
		triggerText.enabled = false;
		while (true) {
			bool skipped = Input.GetMouseButtonDown(0);
			if (skipped) {
				break;
			}
			// Yielding 0 resumes next frame, so the press is checked once per frame.
			yield return 0;
		}
		switchSound1.Play(gameObject);
		onFinish.Invoke();
	}
}
