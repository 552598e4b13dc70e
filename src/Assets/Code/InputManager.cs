/*
 * Tracks touches and the left mouse button as TouchReference records keyed by finger id, with -1
 * reserved for the mouse. Each Update first ends records whose finger vanished or was flagged
 * ended, then starts or updates records for current touches, then handles the mouse only while no
 * touch is present. Ended records sit in removedTouches until the next Update clears them, so
 * ContainsTouchUp and ContainsClick see a release only during the frame it happened. The query
 * methods scan the live records for position, fresh presses and swipes, and skip records marked
 * ignoreInput.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InputManager : MonoBehaviour
{
	private Vector3 lastMousePos;
	/// <summary>
	/// Swipe speed threshold that IsSwipe scales by Screen.height / orthographicSize; with a height
	/// of 1080 and a size of 5 it becomes 1080 / 5 * 0.5 = 108 pixels per second.
	/// </summary>
	private float swipeThresholdNormalized = 0.5f;
	/// <summary>
	/// Ids of live records in start order, kept with the same keys as touchRefs; -1 is the mouse.
	/// </summary>
	public List<int> fingerIds = new List<int>();
	Dictionary<int, TouchReference> touchRefs = new Dictionary<int, TouchReference>();
	/// <summary>
	/// Records ended during the current Update; cleared at the start of the next one.
	/// </summary>
	List<TouchReference> removedTouches = new List<TouchReference>();
	/// <summary>
	/// Ids are collected first because EndTouch removes entries from fingerIds, which the
	/// collecting loop is iterating.
	/// </summary>
	List<int> idsToRemove = new List<int>();
	public bool inputEnabled = true;

	public event Action<TouchReference> OnStartTouch;
	public event Action<TouchReference> OnUpdateTouch;
	public event Action<TouchReference> OnEndTouch;

	/// <summary>
	/// Seconds accumulated while no record is live; reset to 0 on any frame with one.
	/// </summary>
	public float noInputTime { get; private set; }
	/// <summary>
	/// Reset each Update and set again by ShowMouseOver during queries made in that frame.
	/// </summary>
	public bool mouseOver { get; private set; }
	public int touchCount { get { return fingerIds.Count; } }

	public TouchReference GetTouchReference(int fingerId)
	{
		if (touchRefs.ContainsKey(fingerId))
		{
			return touchRefs[fingerId];
		}
		else return null;
	}

	/// <summary>
	/// Marks both live and just-ended records so that every query skips them for the rest of their
	/// lifetime; touches that start later are unaffected.
	/// </summary>
	public void ReleaseAllInput()
	{
		for (int i = 0; i < fingerIds.Count; i++)
		{
			TouchReference touchRef = touchRefs[fingerIds[i]];

			touchRef.ignoreInput = true;
		}
		for (int i = 0; i < removedTouches.Count; i++)
		{
			removedTouches[i].ignoreInput = true;
		}
	}

	void Update()
	{
		mouseOver = false;
		idsToRemove.Clear();
		removedTouches.Clear();

		for (int i = 0; i < fingerIds.Count; i++)
		{
			// The mouse record has no matching Touch and is ended by the mouse branch below.
			if (fingerIds[i] != -1)
			{
				bool found = false;
				for (int f = 0; f < Input.touchCount; f++)
				{
					Touch t = Input.GetTouch(f);
					if (t.fingerId == touchRefs[fingerIds[i]].fingerId)
					{
						found = true;
						break;
					}
				}
				// UpdateTouch sets ended on an Ended or Canceled phase, so such a touch is
				// reported for one more frame and removed on the next Update.
				if (!found || touchRefs[fingerIds[i]].ended)
				{
					idsToRemove.Add(fingerIds[i]);
				}
			}
		}

		// Ending before starting frees the dictionary key, so a finger id ended here can start a
		// fresh record in the loop below during the same frame.
		for(int i = 0; i < idsToRemove.Count; i++)
		{
			EndTouch(idsToRemove[i]);
		}

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			if (!touchRefs.ContainsKey(t.fingerId))
			{
				StartTouch(t);
			}
			else
			{
				if(fingerIds.Contains(t.fingerId))
					UpdateTouch(t.fingerId, t);
			}
		}

		// Mouse input is tracked only while there are no touches; any touch ends an active mouse
		// record.
		if (Input.touchCount == 0)
		{
			// On the press frame the record is only started, and UpdateMouse first runs on the
			// following frame.
			if (Input.GetMouseButtonDown(0) && !fingerIds.Contains(-1))
			{
				StartMouse();
			}
			else
			{
				if (fingerIds.Contains(-1))
				{
					UpdateMouse();
				}
			}

			// A press released in the same frame it began is started and ended in one Update, so
			// it still appears in removedTouches.
			if (fingerIds.Contains(-1))
			{
				if (!Input.GetMouseButton(0))
				{
					EndMouse();
				}
			}
		}
		else
		{
			if (fingerIds.Contains(-1))
			{
				EndMouse();
			}
		}


		if (touchRefs.Count == 0)
		{
			noInputTime += Time.deltaTime;
		}
		else
		{
			noInputTime = 0;
		}
	}

	void StartTouch(Touch t)
	{
		TouchReference touchRef = new TouchReference();
		touchRefs.Add(t.fingerId, touchRef);
		fingerIds.Add(t.fingerId);
		touchRef.fingerId = t.fingerId;
		touchRef.startPosition = t.position;
		touchRef.position = t.position;
		touchRef.startTime = Time.time;
		touchRef.justStarted = true;
		// A touch that begins while input is disabled stays ignored for its whole life, even if
		// input is re-enabled.
		touchRef.ignoreInput = !inputEnabled;

		if (OnStartTouch != null)
			OnStartTouch(touchRef);
	}

	void StartMouse()
	{
		TouchReference touchRef = new TouchReference();
		touchRefs.Add(-1, touchRef);
		fingerIds.Add(-1);
		touchRef.fingerId = -1;
		touchRef.startPosition = Input.mousePosition;
		touchRef.position = Input.mousePosition;
		touchRef.startTime = Time.time;
		touchRef.justStarted = true;
		touchRef.ignoreInput = !inputEnabled;
		// Baseline for the first mouse delta in UpdateMouse.
		lastMousePos = Input.mousePosition;

		if (OnStartTouch != null)
			OnStartTouch(touchRef);
	}

	void EndMouse()
	{
		EndTouch(-1);
	}

	/// <summary>
	/// The record is dropped from both lookups but stays reachable through removedTouches until the
	/// next Update clears it.
	/// </summary>
	void EndTouch(int fingerId)
	{
		TouchReference touchRef = touchRefs[fingerId];
		touchRef.ended = true;
		removedTouches.Add(touchRef);
		fingerIds.Remove(fingerId);
		touchRefs.Remove(fingerId);

		if (OnEndTouch != null)
			OnEndTouch(touchRef);
	}

	public void UpdateTouch(int fingerId, Touch touch)
	{
		TouchReference touchRef = touchRefs[fingerId];

		// TouchPhase orders Ended and Canceled after Began, Moved and Stationary, so this catches
		// both finishing phases.
		if ((int)touch.phase >= (int)TouchPhase.Ended)
		{
			touchRef.ended = true;
		}

		// The delta must be taken before position is overwritten below.
		touchRef.deltaPosition = touch.position - touchRef.position;
		touchRef.deltaTime = Time.deltaTime;
		touchRef.overallDeltaPosition += touchRef.deltaPosition;
		touchRef.overallDeltaTime += touchRef.deltaTime;

		touchRef.position = touch.position;

		touchRef.justStarted = false;

		if (OnUpdateTouch != null)
			OnUpdateTouch(touchRef);
	}

	public void UpdateMouse()
	{
		TouchReference touchRef = touchRefs[-1];
		// The mouse delta comes from lastMousePos rather than position, and the cast drops the z
		// component.
		touchRef.deltaPosition = (Vector2)(Input.mousePosition - lastMousePos);
		touchRef.overallDeltaPosition += touchRef.deltaPosition;
		touchRef.deltaTime = Time.deltaTime;
		touchRef.overallDeltaTime += touchRef.deltaTime;

		touchRef.position = Input.mousePosition;

		touchRef.justStarted = false;
		lastMousePos = Input.mousePosition;

		if (OnUpdateTouch != null)
			OnUpdateTouch(touchRef);
	}

	/// <summary>
	/// Debug drawing only: a ray scaled from the average speed and a line from the start to the
	/// current position.
	/// </summary>
	void LateUpdate()
	{
		for (int i = 0; i < fingerIds.Count; i++)
		{
			if (touchRefs.ContainsKey(fingerIds[i]))
			{
				TouchReference touchRef = touchRefs[fingerIds[i]];

				DebugDrawUtils.DrawScreenRay(touchRef.position, touchRef.overallSpeed * 0.005f, Color.green);
				DebugDrawUtils.DrawScreenLine(touchRef.startPosition, touchRef.position, Color.red);
			}
		}
	}

	void ShowMouseOver(Rect rect)
	{
		if (rect.Contains(Input.mousePosition))
		{
			mouseOver = true;
		}
	}

	public bool CheckSwipe(Vector3 swipeDir)
	{
		return CheckSwipe(swipeDir, new Rect(0, 0, Screen.width, Screen.height), SwipeMode.Out);
	}

	/// <summary>
	/// Out mode needs a touch that started inside rect and is now outside it; OutOrOver also
	/// accepts a start-to-current segment that crosses rect. The first touch that qualifies and
	/// passes IsSwipe is marked swiped, which stops it from counting again.
	/// </summary>
	public bool CheckSwipe(Vector3 swipeDir, Rect rect, SwipeMode mode = SwipeMode.Out)
	{
		if (!inputEnabled)
			return false;

		for (int i = 0; i < fingerIds.Count; i++)
		{
			TouchReference touchRef = touchRefs[fingerIds[i]];
			if (touchRef.ignoreInput)
				continue;

			bool crossesOut = rect.Contains(touchRef.startPosition) && !rect.Contains(touchRef.position);

			bool crossesOver = false;
			if (mode == SwipeMode.OutOrOver)
			{
				crossesOver = GeometryUtils.LineCrossesRect(touchRef.startPosition, touchRef.position, rect);
			}

			if ((mode == SwipeMode.Out && crossesOut) || (mode == SwipeMode.OutOrOver && (crossesOut || crossesOver)))
			{
				if (IsSwipe(touchRef, swipeDir))
				{
					touchRef.swiped = true;
					DebugDrawUtils.DrawScreenRect(rect, Color.green);
					return true;
				}
				else
				{
					DebugDrawUtils.DrawScreenRect(rect, Color.blue);
				}
			}
			else
			{
				DebugDrawUtils.DrawScreenRect(rect, Color.red);
			}
		}
		return false;
	}

	/// <summary>
	/// The projection's magnitude ignores sign, so the dot product check is what rejects motion
	/// against swipeDir.
	/// </summary>
	bool IsSwipe(TouchReference touchRef, Vector2 swipeDir)
	{
		swipeDir.Normalize();
		if (touchRef.swiped)
			return false;

		// Example: with swipeDir (0,1) and overallSpeed (50,200), the projected magnitude is 200,
		// which exceeds a threshold of 108; the swipe is then accepted if the net movement is
		// upward.
		if (Vector3.Project(touchRef.overallSpeed, swipeDir).magnitude > (float)Screen.height / Camera.main.orthographicSize * swipeThresholdNormalized)
		{
			if (Vector3.Dot(touchRef.overallDeltaPosition, swipeDir) > 0)
			{
				return true;
			}
		}

		return false;
	}

	public bool ContainsTouch(Rect rect, bool showFeedback = true)
	{
		TouchReference touchRef;
		return ContainsTouch(rect, out touchRef, showFeedback);
	}

	/// <summary>
	/// Returns the first non-ignored live record whose current position lies in rect; touchRef is
	/// null when the result is false.
	/// </summary>
	public bool ContainsTouch(Rect rect, out TouchReference touchRef, bool showFeedback = true)
	{
		if (!inputEnabled)
		{
			touchRef = null;
			return false;
		}

		if (showFeedback)
			ShowMouseOver(rect);
		for (int i = 0; i < fingerIds.Count; i++)
		{
			touchRef = touchRefs[fingerIds[i]];
			if (touchRef.ignoreInput)
				continue;
			
			if (rect.Contains(touchRef.position))
			{
				DebugDrawUtils.DrawScreenRect(rect, Color.blue);
				return true;
			}
		}
		touchRef = null;
		return false;
	}

	public bool ContainsTouchDown(Rect rect, bool showFeedback = true)
	{
		TouchReference touchRef;
		return ContainsTouchDown(rect, out touchRef, showFeedback);
	}

	/// <summary>
	/// justStarted is true only until the first update of a record, so this matches only during the
	/// frame a press began.
	/// </summary>
	public bool ContainsTouchDown(Rect rect, out TouchReference touchRef, bool showFeedback = true)
	{
		if (!inputEnabled)
		{
			touchRef = null;
			return false;
		}

		if (showFeedback)
			ShowMouseOver(rect);
		for (int i = 0; i < fingerIds.Count; i++)
		{
			touchRef = touchRefs[fingerIds[i]];
			if (touchRef.ignoreInput)
				continue;

			if (rect.Contains(touchRef.position) && touchRef.justStarted)
			{
				DebugDrawUtils.DrawScreenRect(rect, Color.blue);
				return true;
			}
		}

		touchRef = null;
		return false;
	}

	public bool ContainsTouchUp(Rect rect, bool showFeedback = true)
	{
		TouchReference touchRef;
		return ContainsTouchUp(rect, out touchRef, showFeedback);
	}

	/// <summary>
	/// Looks only at records ended this frame and excludes ones already consumed by CheckSwipe.
	/// </summary>
	public bool ContainsTouchUp(Rect rect, out TouchReference touchRef, bool showFeedback = true)
	{
		if (!inputEnabled)
		{
			touchRef = null;
			return false;
		}

		if (showFeedback)
			ShowMouseOver(rect);
		for (int i = 0; i < removedTouches.Count; i++)
		{
			touchRef = removedTouches[i];
			if (touchRef.ignoreInput)
				continue;

			if (!touchRef.swiped && rect.Contains(touchRef.position))
			{
				DebugDrawUtils.DrawScreenRect(rect, Color.green);
				return true;
			}
		}
		touchRef = null;
		return false;
	}

	/// <summary>
	/// A click needs both the press and the release inside rect; unlike ContainsTouchUp, swiped
	/// records are not excluded.
	/// </summary>
	public bool ContainsClick(Rect rect, bool showFeedback = true)
	{
		if (!inputEnabled)
			return false;


		if (showFeedback)
			ShowMouseOver(rect);
		for (int i = 0; i < removedTouches.Count; i++)
		{
			TouchReference touchRef = removedTouches[i];
			if (touchRef.ignoreInput)
				continue;

			if (rect.Contains(touchRef.position) && rect.Contains(touchRef.startPosition))
			{
				DebugDrawUtils.DrawScreenRect(rect, Color.blue);
				return true;
			}
		}
		return false;
	}
}
/// <summary>
/// Per-touch state written by InputManager; positions are in screen pixels.
/// </summary>
public class TouchReference
{
	public int fingerId;
	public Vector2 startPosition;
	public float startTime;

	public Vector2 deltaPosition;
	public Vector2 overallDeltaPosition;
	public float deltaTime;
	public float overallDeltaTime;

	public Vector2 position;
	public bool justStarted = false;

	public bool ended = false;

	public bool swiped = false;

	Vector2 lastMousePos;
	public bool ignoreInput = false;

	/// <summary>
	/// Average velocity since the start, e.g. a move of 300 px over 0.5 s gives 600 px/s; returns
	/// zero when no time has passed, which avoids dividing by zero.
	/// </summary>
	public Vector2 overallSpeed
	{
		get
		{
			if (Time.time - startTime < Mathf.Epsilon)
				return Vector2.zero;
			return overallDeltaPosition / (Time.time - startTime);
		}
	}
}
