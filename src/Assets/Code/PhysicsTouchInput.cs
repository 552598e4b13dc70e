/*
 * Turns touches into grab handles: a starting touch, while input is enabled and a main camera
 * exists, gets a child object with a kinematic Rigidbody2D and a PhysicsGrabObject, filed under it
 * in a static table. Update events move the handle to the touch's world point; the end event
 * unfiles it, sends its release event and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicsTouchInput : MonoBehaviour
{
	static Dictionary<TouchReference, PhysicsGrabObject> grabObjects = new Dictionary<TouchReference, PhysicsGrabObject>();

	public static bool IsGrabbing
	{
		get
		{
			foreach (PhysicsGrabObject grab in grabObjects.Values)
			{
				if (grab && grab.isGrabbing)
					return true;
			}
			return false;
		}
	}

	public static bool IsMouseOverGrabbable
	{
		get
		{
			Camera cam = Camera.main;
			return cam && Overlap(cam.ScreenToWorldPoint(Input.mousePosition)) != null;
		}
	}

	/// <summary>
	/// Returns the first collider at the point whose body exists and is not kinematic, or null when
	/// there is none.
	/// </summary>
	public static Rigidbody2D Overlap(Vector3 world)
	{
		foreach (Collider2D hit in Physics2D.OverlapPointAll(world))
		{
			if (hit.attachedRigidbody && !hit.attachedRigidbody.isKinematic)
				return hit.attachedRigidbody;
		}
		return null;
	}

	public static PhysicsGrabObject GetGrabObject(TouchReference touch)
	{
		PhysicsGrabObject grab;
		grabObjects.TryGetValue(touch, out grab);
		return grab;
	}

	void Start()
	{
		Game.input.OnStartTouch += OnStartTouch;
		Game.input.OnUpdateTouch += OnUpdateTouch;
		Game.input.OnEndTouch += OnEndTouch;
	}

	void OnDestroy()
	{
		Game.input.OnStartTouch -= OnStartTouch;
		Game.input.OnUpdateTouch -= OnUpdateTouch;
		Game.input.OnEndTouch -= OnEndTouch;
		grabObjects.Clear();
	}

	void OnStartTouch(TouchReference touch)
	{
		if (!Game.input.inputEnabled || !Camera.main)
			return;

		GameObject obj = new GameObject("Grab " + touch.fingerId);
		obj.transform.parent = transform;
		obj.AddComponent<Rigidbody2D>().isKinematic = true;
		grabObjects[touch] = obj.AddComponent<PhysicsGrabObject>();
		OnUpdateTouch(touch);
	}

	void OnUpdateTouch(TouchReference touch)
	{
		PhysicsGrabObject grab = GetGrabObject(touch);
		// The Vector2 cast drops z, so the handle stays at z = 0.
		if (grab && Camera.main)
			grab.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(touch.position);
	}

	void OnEndTouch(TouchReference touch)
	{
		PhysicsGrabObject grab = GetGrabObject(touch);
		// The entry is removed first, so an entry whose handle was already destroyed is dropped
		// too.
		grabObjects.Remove(touch);
		if (!grab)
			return;

		grab.SendReleaseEvent();
		Destroy(grab.gameObject);
	}
}
