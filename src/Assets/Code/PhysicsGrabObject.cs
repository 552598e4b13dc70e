/*
 * Grabs whatever rigidbody PhysicsTouchInput.Overlap reports at this object's position whenever no
 * joint exists, linking the two with a spring joint. The grabbed body gets a PhysicsGrabbedObject
 * pointing back here, and its IGrabHandler components are told of the grab and the release.
 * Settings on the body can add a break listener and play a grab sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class PhysicsGrabObject : MonoBehaviour
{
	public Rigidbody2D rb2d { get; private set; }
	public SpringJoint2D joint;
	public PhysicsGrabbedObject grabbedObject;
	JointBreakEvent jointBreak;
	public PhysicsGrabSettings settings;

	public bool isGrabbing
	{
		get
		{
			return joint != null;
		}
	}

	void Awake()
	{
		rb2d = GetComponent<Rigidbody2D>();
	}

	void LateUpdate()
	{
		if (!joint)
		{
			CheckForCreateJoint();
		}
	}

	void CheckForCreateJoint()
	{
		Rigidbody2D hitRB2D = PhysicsTouchInput.Overlap(transform.position);

		if (!hitRB2D)
			return;

		joint = gameObject.AddComponent<SpringJoint2D>();
		joint.connectedBody = hitRB2D;
		joint.connectedAnchor = hitRB2D.transform.InverseTransformPoint(transform.position);
		// A damping ratio of 1 with zero distance pulls the grab point onto the anchor without
		// oscillating.
		joint.dampingRatio = 1;
		joint.frequency = 10;
		joint.distance = 0;

		grabbedObject = hitRB2D.gameObject.AddComponent<PhysicsGrabbedObject>();
		grabbedObject.grabObject = this;

		settings = hitRB2D.GetComponent<PhysicsGrabSettings>();
		if (settings)
		{
			if (settings.breakForce > 0)
			{
				jointBreak = gameObject.AddComponent<JointBreakEvent>();
				jointBreak.minForceTime = 0;
				jointBreak.breakForce = settings && settings.breakForce > 0 ? settings.breakForce : 5000;
				jointBreak.onBreak.AddListener(OnBreak);
			}

			if (settings.grabSound)
			{
				settings.grabSound.Play(transform.gameObject);
			}
		}

		SendGrabEvent();
	}

	void OnBreak()
	{
		jointBreak.onBreak.RemoveListener(OnBreak);
		SendReleaseEvent();
	}

	public void SendGrabEvent()
	{
		var components = joint.connectedBody.gameObject.GetComponentsImplementing<IGrabHandler>();
		for (int i = 0; i < components.Length; i++)
		{
			components[i].OnGrabObject(this);
		}
	}

	/// <summary>
	/// Handlers are collected through joint.connectedBody before the joint and marker are
	/// destroyed.
	/// </summary>
	public void SendReleaseEvent()
	{
		if (!joint)
			return;

		var components = joint.connectedBody ? joint.connectedBody.gameObject.GetComponentsImplementing<IGrabHandler>() : new IGrabHandler[0];
		if (joint)
		{
			Destroy(joint);
		}
		if (grabbedObject)
		{
			Destroy(grabbedObject);
		}

		for (int i = 0; i < components.Length; i++)
		{
			components[i].OnReleaseObject(this);
		}
	}
}
