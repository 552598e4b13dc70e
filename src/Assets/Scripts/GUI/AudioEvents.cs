/*
 * Handlers for wiring UI event triggers to a press and release sound; each plays on the main
 * camera's object and is skipped when unassigned. The event data argument is not used.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class AudioEvents : MonoBehaviour
{
	public SoundDefinition downSound;
	public SoundDefinition upSound;

	public void OnButtonDown (BaseEventData evt)
	{
		if (downSound)
		{
			downSound.Play (GameScene.mainCamera.gameObject);
		}
	}

	public void OnButtonUp (BaseEventData evt)
	{
		if (upSound)
		{
			upSound.Play (GameScene.mainCamera.gameObject);
		}
	}
}
