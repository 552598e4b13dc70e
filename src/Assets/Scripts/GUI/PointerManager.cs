/*
 * Static queries telling whether the pointer is grabbing, about to grab, or over something
 * clickable. These combine physics touch input, UI raycasts and registered IMouseOverSource
 * objects. Sources are registered and unregistered by their owners; a source counts for grabbing
 * only when IsGrabPointer is true, and for pointing only when it is false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public static class PointerManager
{
	public interface IMouseOverSource
	{
		bool IsMouseOver ();
		bool IsGrabPointer ();
	}

	/// <summary>
	/// The raycast list and the pointer event are reused across calls instead of being allocated
	/// each time.
	/// </summary>
	private static List<RaycastResult> hits = new List<RaycastResult>();

	private static List<IMouseOverSource> mouseOverSources = new List<IMouseOverSource>();

	private static PointerEventData pointer;

	public static bool IsGrabbing()
	{
		if (PhysicsTouchInput.IsGrabbing)
		{
			return true;
		}
		// Registered grab sources count only while the left mouse button is held.
		if (!Input.GetMouseButton(0))
		{
			return false;
		}
		for (int i = 0; i < mouseOverSources.Count; i++)
		{
			if (mouseOverSources[i].IsMouseOver() && mouseOverSources[i].IsGrabPointer())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same checks as IsGrabbing but without the mouse-button test, so merely hovering a grab
	/// source counts.
	/// </summary>
	public static bool IsPreparingGrab()
	{
		if (PhysicsTouchInput.IsMouseOverGrabbable)
		{
			return true;
		}
		for (int i = 0; i < mouseOverSources.Count; i++)
		{
			if (mouseOverSources[i].IsMouseOver() && mouseOverSources[i].IsGrabPointer())
			{
				return true;
			}
		}
		return false;
	}


	public static bool IsPointing(Vector3 screenPos)
	{
        if (Game.input && Game.input.mouseOver)
            return true;

		if (pointer == null) {
			// Created on first use, bound to the EventSystem current at that moment.
			pointer = new PointerEventData (EventSystem.current);
		}
		pointer.position = screenPos;
		EventSystem.current.RaycastAll (pointer, hits);
        bool interactableHit = false;
        for (int i = 0; i < hits.Count; i++)
        {
            // A hit counts if the object or any parent has an interactable Selectable; the loop
            // stops at the first one.
            var s = hits[i].gameObject.GetComponentInParent<Selectable>();
            interactableHit = s && s.interactable;
            if (interactableHit)
                break;
        }
        if (interactableHit)
            return true;

		for (int i = 0; i < mouseOverSources.Count; i++)
		{
			if (mouseOverSources[i].IsMouseOver() && !mouseOverSources[i].IsGrabPointer())
			{
				return true;
			}
		}
		return false;
	}

	public static void RegisterMouseOverSource(IMouseOverSource src)
	{
		// No duplicate check: a source added twice is kept twice, and one unregister removes only
		// one copy.
		mouseOverSources.Add(src);
	}

	public static void UnregisterMouseOverSource(IMouseOverSource src)
	{
		if (mouseOverSources.Contains(src))
		{
			mouseOverSources.Remove(src);
		}
	}
}
