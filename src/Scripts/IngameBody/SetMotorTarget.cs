/*
 * Each frame maps the source slider joint's translation to a 0–1 value, inverted if asked, and
 * writes it to the motor target. Writes happen only after a second without the left mouse button
 * held, or when the value jumps by more than thresholdAlwaysMove. Under the same gate, if useMax
 * or useMin is set and the target's own slider joint comes within 0.5 of that limit, the enclosing
 * sub-scene ends.
 */
using UnityEngine;

public class SetMotorTarget : MonoBehaviour {
	public SliderMotorTarget target;
	public SliderJoint2D sourceJoint;
	float timeWithoutInput;
	public bool useMax;
	public bool useMin;
	public bool invert;

	float lastSetPos;
	float thresholdMinMove = 0.02f;
	float thresholdAlwaysMove = 0.2f;

	void Start () {
	
	}
	
	void Update () {
		if (!Input.GetMouseButton(0)) {
			timeWithoutInput += Time.deltaTime;
		}
		else {
			timeWithoutInput = 0f;
		}

		var norm = Mathf.InverseLerp(sourceJoint.limits.min, sourceJoint.limits.max, sourceJoint.jointTranslation);
		norm = invert ? 1f - norm : norm;
		var delta = Mathf.Abs(norm - lastSetPos);
		// Example: norm 0.5 against lastSetPos 0.1 gives delta 0.4, above 0.2, so it writes even
		// while the button is held. A delta of 0.02 or less never writes, and lastSetPos keeps its
		// old value.
		var allowUpdate = (timeWithoutInput > 1f || delta > thresholdAlwaysMove);
		if (allowUpdate) {
			if (delta > thresholdMinMove) {
				target.targetPosition = norm;
				lastSetPos = norm;
			}
			if ((useMax && target.GetComponent<SliderJoint2D>().jointTranslation > target.GetComponent<SliderJoint2D>().limits.max - 0.5f) || 
				(useMin && target.GetComponent<SliderJoint2D>().jointTranslation < target.GetComponent<SliderJoint2D>().limits.min + 0.5f)) {
				GetComponentInParent<SubSceneState>().End();
			}
		}
	}
}
