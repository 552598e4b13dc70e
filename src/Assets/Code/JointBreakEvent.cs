/*
 * Invokes onBreak once, when the Joint2D fetched in Awake has had a reaction force above
 * breakForce for at least minForceTime of consecutive fixed steps; one weaker step resets the
 * count.
 */
using UnityEngine;
using UnityEngine.Events;

public class JointBreakEvent : MonoBehaviour
{
	public float breakForce;
	public float minForceTime;
	public UnityEvent onBreak = new UnityEvent();

	Joint2D joint;
	float forceTime;
	bool broken;

	void Awake()
	{
		joint = GetComponent<Joint2D>();
	}

	void FixedUpdate()
	{
		if (broken || !joint)
			return;

		if (joint.GetReactionForce(Time.fixedDeltaTime).magnitude > breakForce)
			forceTime += Time.fixedDeltaTime;
		else
			forceTime = 0f;

		if (forceTime > 0f && forceTime >= minForceTime)
		{
			broken = true;
			onBreak.Invoke();
		}
	}
}
