/*
 * Static extension helpers for Unity objects: cloning without the clone suffix, deferred and timed
 * actions run as coroutines on a caller's MonoBehaviour, transform hierarchy searches and paths,
 * interface-aware component lookup, physics and camera queries, and a LeanTween-driven shake.
 * Nothing here keeps state between calls; per-call state lives in locals, coroutine iterators, a
 * tween closure or the caller's ref argument. The coroutine helpers need the passed
 * MonoBehaviour's object to be active, since StartCoroutine runs on it. The component helpers
 * split on whether the requested type is an interface, filtering every component by hand in that
 * case and otherwise deferring to Unity's typed lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


using UnityEngine;

public static class UnityExtensions {

	#region UnityEngine.Object

	/// Instantiate but without the '(Clone)' part added to the new object's name.
	public static T Instantiate<T>(T original) where T : UnityEngine.Object {
		// Only a trailing "(Clone)" is removed, so "Enemy(Clone)" becomes "Enemy" while a name
		// without that suffix is left as it is.
		var g = UnityEngine.Object.Instantiate<T>(original);
		if (g.name.EndsWith("(Clone)")) {
			var len = "(Clone)".Length;
			g.name = g.name.Remove(g.name.Length - len, len);
		}
		return g;
	}

	/// Instantiate but without the '(Clone)' part added to the new object's name.
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : UnityEngine.Object {
		var g = UnityEngine.Object.Instantiate<T>(original, position, rotation);
		if (g.name.EndsWith("(Clone)")) {
			var len = "(Clone)".Length;
			g.name = g.name.Remove(g.name.Length - len, len);
		}
		return g;
	}

	#endregion

	#region Action

	public static void DoActionAtEndOfFrame(this MonoBehaviour obj, System.Action action) {
		// StartCoroutine cannot run on an inactive object, so the action is dropped rather than
		// queued when the object is inactive.
		if (!obj.gameObject.activeInHierarchy)
			return;
		obj.StartCoroutine(DoActionAtEndOfFrame_Coroutine(action));
	}
	static System.Collections.IEnumerator DoActionAtEndOfFrame_Coroutine(System.Action action) {
		yield return new WaitForEndOfFrame();
		action();
	}

	#endregion

	#region GameObject

	// create a mask from a GameObject's default colliding layer mask (which layers it'll collide with)
	public static LayerMask DefaultLayerMask(int layer) {
		// Bit i is set when physics collisions between the given layer and layer i are not
		// ignored; a layer that ignores only layer 2 gets every bit but bit 2.
		var mask = 0;
		for (var i = 0; i < 32; ++i)
			if (!Physics.GetIgnoreLayerCollision(layer, i))
				mask |= 1 << i;
		return mask;
	}

	// create a mask from its default colliding layer mask (which layers it'll collide with)
	public static LayerMask DefaultLayerMask(this GameObject go) {
		return DefaultLayerMask(go.layer);
	}

	public static void SetLayerRecursively(this GameObject go, int layer, int fromLayer = -1) {
		// A negative fromLayer relabels every object, otherwise only objects currently on
		// fromLayer change, but recursion still descends through all children either way.
		if (fromLayer < 0 || go.layer == fromLayer)
			go.layer = layer;
		foreach (var tf in go.transform)
			SetLayerRecursively(((Transform)tf).gameObject, layer, fromLayer);
	}

	#endregion

	#region MonoBehaviour

	/// Delays an action until the next frame
	public static void DelayedActionOneFrame(this MonoBehaviour mb, System.Action action) {
		mb.StartCoroutine(DelayedActionOneFrame_Coroutine(action));
	}
	public static System.Collections.IEnumerator DelayedActionOneFrame_Coroutine(System.Action action) {
		// Yielding once suspends the coroutine until the next frame before the action runs.
		yield return 0;
		action.Invoke();
	}

	/// Delays an action by x seconds
	public static void DelayedAction(this MonoBehaviour mb, float delay, System.Action action) {
		mb.StartCoroutine(DelayedAction_Coroutine(delay, action));
	}
	public static System.Collections.IEnumerator DelayedAction_Coroutine(float delay, System.Action action) {
		// With zero delay the action runs inside the StartCoroutine call, before DelayedAction
		// returns, because the iterator executes synchronously up to its first yield.
		if (delay == 0f) {
			action.Invoke();
		} else {
			yield return new WaitForSeconds(delay);
			action.Invoke();
		}
	}

	#endregion

	#region Transform

	/// Returns the first child of a transform, or null if it has none.
	public static Transform FirstChild(this Transform tf) {
		// Transform enumeration yields children in sibling order, so this is the child at index 0.
		foreach (Transform child in tf)
			return child;
		return null;
	}

	#region FindInChildren

	public static Transform FindInChildren(this Transform tf, string name) {
		return FindInChildren(tf, name, null);
	}

	public static Transform[] FindAllInChildren(this Transform tf, string name) {
		var result = new List<Transform>();
		FindInChildren(tf, name, result);
		return result.ToArray();
	}

	public static Transform FindInChildren(this Transform tf, Regex regex) {
		return FindInChildren(tf, regex, null);
	}

	public static Transform[] FindAllInChildren(this Transform tf, Regex regex) {
		var result = new List<Transform>();
		FindInChildren(tf, regex, result);
		return result.ToArray();
	}

	// note that 'pattern' may be a Regex or a string otherwise this shit will blow up
	static Transform FindInChildren(Transform tf, object pattern, List<Transform> result) {
		// Depth-first, pre-order walk: each child is tested before its own descendants. With a
		// null result list the first match is returned, otherwise every match is collected and
		// null is returned.
		foreach (Transform child in tf) {
			// A pattern that is neither a string nor a Regex matches nothing, so the search yields
			// null or an empty array.
			if ((pattern is string && child.name == (string) pattern) || (pattern is Regex && (pattern as Regex).IsMatch(child.name))) {
				if (result != null)
					result.Add(child);
				else
					return child;
			}
			// Only in find-first mode can a nested call return non-null, which stops the walk
			// immediately.
			var c = FindInChildren(child, pattern, result);
			if (c != null)
				return c;
		}
		return null;
	}

	#endregion

	/// Returns a string with the path from the provided transform to the root ancestor.
	public static string Path(this Transform tf) {
		var names = new List<string>();
		var t = tf;
		// The do-while includes the starting transform itself, so a child "B" under root "A" gives
		// "A/B".
		do {
			names.Add(t.name);
			t = t.parent;
		} while (t != null);
		names.Reverse();
		return string.Join("/", names.ToArray());
	}

	// Returns all of a transform's children as transforms
	public static Transform[] Children(this Transform tf) {
		var children = new Transform[tf.childCount];
		var i = 0;
		foreach (Transform child in tf)
			children[i++] = child;
		return children;
	}

	#endregion

	#region Component (usable by MonoBehavior's)

	public static Component[] GetComponentsImplementing(this GameObject go, System.Type type) {
		// For interfaces each component on the object is kept when its runtime type is assignable
		// to the requested type; other types are passed straight to GetComponents.
		if (type.IsInterface) {
			var comps = go.GetComponents<Component>();
			var list = new List<Component>();
			foreach (var c in comps)
				if (type.IsAssignableFrom(c.GetType()))
					list.Add(c);
			return list.ToArray();
		} else {
			return go.GetComponents(type);
		}
	}

	public static T GetComponentImplementing<T>(this GameObject go) where T : class {
		if (typeof(T).IsInterface) {
			var comps = go.GetComponents<Component>();
			foreach (var c in comps)
				if (c is T)
					return c as T;
			return null;
		} else {
			return go.GetComponent(typeof(T)) as T;
		}
	}

	public static T[] GetComponentsImplementing<T>(this GameObject go) where T : class {
		if (typeof(T).IsInterface) {
			var comps = go.GetComponents<Component>();
			var list = new List<T>();
			foreach (var c in comps)
				if (c is T)
					list.Add(c as T);
			return list.ToArray();
		} else {
			return go.GetComponents(typeof(T)).Cast<T>().ToArray();
		}
	}

	public static T[] GetComponentsInChildrenImplementing<T>(this GameObject go) where T : class {
		// The interface branch walks the transform tree itself and so includes components on
		// inactive children, while GetComponentsInChildren(Type) in the other branch skips
		// inactive ones by default.
		if (typeof(T).IsInterface) {
			var comps = new List<T>();
			GetComponentsInChildrenImplementing<T>(go.transform, comps);
			return comps.ToArray();
		} else {
			return go.GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
		}
	}
	static void GetComponentsInChildrenImplementing<T>(Transform tf, List<T> comps) where T : class {
		var c = GetComponentsImplementing<T>(tf.gameObject);
		if (c.Length > 0)
			comps.AddRange(c);
		foreach (Transform child in tf) {
			GetComponentsInChildrenImplementing<T>(child, comps);
		}
	}

	public static int Index(this Component comp) {
		// The result is the component's position among all components on its GameObject, or -1 if
		// it is not found there.
		var comps = comp.GetComponents<Component>();
		var ai = 0;
		foreach (Component c in comps) {
			if (c == comp)
				return ai;
			ai++;
		}
		return -1;
	}

	#endregion

	#region Collider, Rigidbody

	public static GameObject PhysicsRoot(this Collider collider) {
		// A collider attached to a rigidbody maps to the rigidbody's object; a static collider
		// maps to its own object.
		return collider.attachedRigidbody == null ? collider.gameObject : collider.attachedRigidbody.gameObject;
	}

	public static Collider[] AttachedColliders(this Rigidbody rb) {
		// find all colliders from the gk object root (unity has already determined the colliders are attached to the rigidbody by now)
		var colliders = rb.GetComponentsInChildren<Collider>();
		// Children may carry colliders attached to a different, nested rigidbody, so only those
		// whose attachedRigidbody is this one are kept.
		return System.Array.FindAll(colliders, obj => obj.attachedRigidbody == rb);
	}

	#endregion

	#region Collision

	public static Vector3 AverageContactPoint(this Collision col) {
		var point = Vector3.zero;
		foreach (var contact in col.contacts)
			point += contact.point;
		return point / col.contacts.Length;
	}

	#endregion

	#region Camera

	/// Returns true if a Transform is currently in the camera's view frustum (i.e. is visible to the camera).
	public static bool IsVisible(this Camera cam, Transform tf) {
		var pt = cam.WorldToViewportPoint(tf.position);
		// Viewport coordinates inside 0..1 on x and y with positive z (in front of the camera)
		// count as visible; only the transform's pivot point is tested, not its bounds.
		return pt.z > 0 && pt.x == Mathf.Clamp01(pt.x) && pt.y == Mathf.Clamp01(pt.y);
	}

	#endregion

	#region bool

	// used to delay switching of the State property and return false value until delay is over
	public static bool DelayedState(this bool oldState, bool newState, float switchDelay, ref float switchStart) {
		// switchStart of 0 means no switch is pending. With old false, new true and delay 0.5, the
		// first call records Time.time and returns false; once more than 0.5 s pass, true is
		// returned and the timer cleared. If the states agree again first, the pending timer is
		// cleared.
		if (newState != oldState) {
			if (switchDelay == 0f)
				return newState;
			if (switchStart == 0f)
				switchStart = Time.time;
			else if (switchStart + switchDelay < Time.time) {
				switchStart = 0f;
				return newState;
			}
		} else if (switchStart != 0f)
			switchStart = 0f;
		return oldState;
	}

	#endregion

	#region Coroutine

	public static Coroutine WaitForRealSeconds(this MonoBehaviour script, float seconds) {
		return script.StartCoroutine(WaitForRealSecondsCoroutine(seconds));
	}

	static System.Collections.IEnumerator WaitForRealSecondsCoroutine(float seconds) {
		var startTime = Time.realtimeSinceStartup;

		// Real time since startup ignores Time.timeScale, so this wait still ends while the game
		// is paused with a zero time scale.
		while (startTime + seconds > Time.realtimeSinceStartup)
			yield return null;
	}

	#endregion

	#region Resolution

	public static string ResolutionString(this Resolution res, string separator = "x") {
		return $"{res.width}{separator}{res.height}";
	}

	#endregion

	public static void SetActiveWithCheck(this GameObject obj, bool active) {
		// SetActive is only called when the object's own active flag differs from the requested
		// one.
		if (obj.activeSelf != active)
			obj.SetActive(active);
	}

	public static void AddTorqueAtPosition(this Rigidbody2D rb, float torque, Vector2 rotationPoint, ForceMode2D forceMode = ForceMode2D.Force) {
		// Two equal and opposite forces, each torque times inertia, act one unit to either side of
		// the point, so the net force is zero; for positive torque both moments are negative about
		// z, turning the body clockwise.
		rb.AddForceAtPosition(-Vector2.up * torque * rb.inertia, rotationPoint + Vector2.right, forceMode);
		rb.AddForceAtPosition(Vector2.up * torque * rb.inertia, rotationPoint - Vector2.right, forceMode);
	}

	public static int GetParentCount(this Transform tf) {
		if (tf.parent == null)
			return 0;
		// The root returns 0, so a transform two levels below a root returns 2.
		return 1 + GetParentCount(tf.parent);
	}

	#region GetComponentInChildren includeInactive

	public static T GetComponentInChildrenIncludeInactive<T>(this GameObject objRoot) where T : UnityEngine.Component
	{
		// The object itself is checked first, then each child's subtree in order, regardless of
		// whether those objects are active.
		T component = objRoot.GetComponent<T>();

		// recursively search child game objects.
		if (null == component)
		{
			Transform transform = objRoot.transform;
			int childCount = transform.childCount;
			for (int ii = 0; ii < childCount; ++ii)
			{
				component = objRoot.transform.GetChild(ii).gameObject.GetComponentInChildrenIncludeInactive<T>();

				if (null != component)
					break;
			}
		}
		return component; 
	}

	#endregion

	public static LTDescr Shake(this Component component, AnimationCurve shakeStrengthCurve, Vector2 strength)
	{
		// The shake lasts half a second and its noise speed slows from 15 to 1 as the tween value
		// goes from 0 to 1.
		var shakeDuration = 0.5f;
		var shakeSpeedStart = 15f;
		var shakeSpeedEnd = 1f;
		var shakeNoiseTime = 0f;

		var action = LeanTween.value(component.gameObject, lerp =>
		{

			// Accumulating scaled time advances the Perlin sample point smoothly, so the offset
			// wanders rather than jumping each frame.
			shakeNoiseTime += Time.deltaTime * Mathf.Lerp(shakeSpeedStart, shakeSpeedEnd, lerp);

			// Subtracting 0.5 centres the noise, which lies roughly in 0..1, around zero so the
			// offset swings in both directions.
			var shakeVector = new Vector3(Mathf.PerlinNoise(shakeNoiseTime, 0f) - 0.5f, Mathf.PerlinNoise(0f, shakeNoiseTime) - 0.5f, 0f);

			shakeVector.Scale(strength);

			// The tween value is mapped onto the curve's full time span, ending at the last key's
			// time.
			float shakeStrength = shakeStrengthCurve.Evaluate(shakeStrengthCurve.keys[shakeStrengthCurve.keys.Length - 1].time * lerp);

			// The offset replaces localPosition rather than adding to it, and completion sets it
			// to zero, leaving the transform at its parent's origin.
			component.transform.localPosition = shakeVector * shakeStrength;
		},
		0, 1, shakeDuration).setOnComplete(() =>
		{
			component.transform.localPosition = Vector3.zero;
		});

		return action;
	}
}
