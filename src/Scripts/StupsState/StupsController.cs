/*
 * Collects every Character under its parent, sorted by name, and relays each one's animation
 * events and finishes through its own two events, tagged with the character. The role properties
 * pick characters by fixed index, with one index set for small screens and another otherwise. The
 * handler dictionaries keep the exact delegates, so OnDestroy can unsubscribe them. ResetAll puts
 * the first character in the approach state and the rest in the wait state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StupsController : MonoBehaviour {
	[SerializeField] Character _lastTouched;
	[SerializeField] Character _activeCharacter;

	public Direction dir = Direction.Right;

	public List<Character> characters = new List<Character>();

	/// <summary>
	/// Keeps each subscribed delegate by character, because a new lambda would not match for
	/// removal. Add throws if a character is added twice.
	/// </summary>
	public Dictionary<Character, Action<string>> OnAnimationEventHandlers = new Dictionary<Character, Action<string>>();
	public Dictionary<Character, Action<string>> OnAnimationFinishedHandlers = new Dictionary<Character, Action<string>>();

	public event Action<Character, string> OnAnimationFinished;
	public event Action<Character, string> OnAnimationEvent;

	/// <summary>
	/// Indices into the name-sorted characters list. Both sets reach index 9, so fewer than ten
	/// characters makes the role properties throw.
	/// </summary>
	int shortTurnedCharacterId = 4;
	int shortNightCharacterId = 5;
	int shortCutFromNightId = 9;
	int shortButtonCutId = 9;
	int shortCutFromButtonToHitId = 2;
	int longTurnedCharacterId = 4;
	int longNightCharacterId = 6;
	int longCutFromNightId = 7;
	int longButtonCutId = 9;
	int longCutFromButtonToHitId = 2;

	bool shortLine;

	public Character lastTouched {
		get {
			return _lastTouched;
		}
		set {
			_lastTouched = value;
		}
	}

	public Character activeCharacter {
		get {
			return _activeCharacter;
		}
		set {
			_activeCharacter = value;
		}
	}

	public Character nightCharacter {
		get {
			if (shortLine) {
				return characters[shortNightCharacterId];
			}
			return characters[longNightCharacterId];
		}
	}

	public Character cutFromButtonToHitCharacter {
		get {
			if (shortLine) {
				return characters[shortCutFromButtonToHitId];
			}
			return characters[longCutFromButtonToHitId];
		}
	}

	public Character cutFromNightCharacter {
		get {
			if (shortLine) {
				return characters[shortCutFromNightId];
			}
			return characters[longCutFromNightId];
		}
	}

	public Character hitCutCharacter {
		get {
			if (shortLine) {
				return characters[shortButtonCutId];
			}
			return characters[longButtonCutId];
		}
	}

	public Character turnedCharacter {
		get {
			if (shortLine) {
				return characters[shortTurnedCharacterId];
			}
			return characters[longTurnedCharacterId];
		}
	}

	void Awake() {
		// Includes inactive children, and collects from the parent, so the characters are siblings
		// of this object and their descendants.
		characters.AddRange(transform.parent.GetComponentsInChildren<Character>(true));
		// Sorting by name fixes the index order that the role properties and the index-0 lead
		// character depend on.
		characters.Sort((Character x, Character y) => {
			return x.name.CompareTo(y.name);
		});
		// Read once, so the index set does not change after Awake.
		shortLine = ScreenManager.IsSmallScreen;
	}

	void Start() {
		for (int i = 0; i < characters.Count; i ++) {
			// Copies the element to a local so that each lambda captures its own character rather
			// than the shared loop variable.
			var thisCharacter = characters[i];
			Action<string> animDelegate = (string animName) => {
				AnimationEvent(thisCharacter, animName);
			};
			characters[i].animationController.OnAnimationEvent += animDelegate;
			OnAnimationEventHandlers.Add(thisCharacter, animDelegate);

			Action<string> animFinDelegate = (string animName) => {
				AnimationFinished(thisCharacter, animName);
			};
			characters[i].animationController.OnAnimationFinished += animFinDelegate;
			OnAnimationFinishedHandlers.Add(thisCharacter, animFinDelegate);
		}
	}

	void OnDestroy() {
		foreach (var handler in OnAnimationEventHandlers) {
			handler.Key.animationController.OnAnimationEvent -= handler.Value;
		}

		foreach (var handler in OnAnimationFinishedHandlers) {
			handler.Key.animationController.OnAnimationFinished -= handler.Value;
		}
	}

	void AnimationFinished(Character character, string animName) {
		// The null check covers the case where no state has subscribed.
		if (OnAnimationFinished != null) {
			OnAnimationFinished(character, animName);
		}
	}

	void AnimationEvent(Character character, string animName) {
		if (OnAnimationEvent != null) {
			OnAnimationEvent(character, animName);
		}
	}

	public void ResetAll () {
		for (int i = 0; i < characters.Count; i ++) {
			if (i == 0) {
				characters[i].fsm.SetStateByType<StupsApproachState>();
			}
			else {
				characters[i].fsm.SetStateByType<StupsWaitState>();
			}
		}
	}
}
