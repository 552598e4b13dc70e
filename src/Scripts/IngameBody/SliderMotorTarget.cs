/*
 * Each physics step, drives a SliderJoint2D motor toward a point given as a 0–1 fraction of the
 * joint limits, at a speed set by the remaining distance. E.g. limits 0–2, target 0.5 and
 * translation 0.4 give (1 − 0.4) × 5 = 3.
 */
using UnityEngine;

public class SliderMotorTarget : MonoBehaviour {
	public float targetPosition;
	public float speed = 5f;

	SliderJoint2D joint;

	void Awake () {
		joint = GetComponent<SliderJoint2D>();
		joint.useMotor = true;
	}

	void FixedUpdate () {
		float target = Mathf.Lerp(joint.limits.min, joint.limits.max, targetPosition);
		JointMotor2D motor = joint.motor;
		motor.motorSpeed = (target - joint.jointTranslation) * speed;
		joint.motor = motor;
	}
}
