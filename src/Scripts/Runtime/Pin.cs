/*
 * Turns a 2D pin's collisions into feedback. Each impact emits black dust particles at the contact
 * points, plays a collision sound scaled by impact speed, marks the pin as dropped and raises
 * OnDropped. Awake gives every pin a random starting angle and a raised centre of mass. Start sets
 * its draw order from its height.
 */
using System;
using UnityEngine;

public class Pin : MonoBehaviour {

    private ParticleSystem particles;

    public bool dropped { get; private set; }

    /// <summary>
    /// Raised from OnCollisionEnter2D on every collision, not only the first one.
    /// </summary>
    public event Action<Pin> OnDropped;

    public event Action<Pin> BeforeDestroy;

    public SoundDefinition collisionSound;

    public Collider2D groundCollider;

    public Rigidbody2D physicObj;

    public bool isSpawning;

    /// <summary>
    /// Holds the physics body's position at the most recent collision.
    /// </summary>
    public Vector3 lastCollisionPos;
    public float lastForceTime;

    public bool autoLayer = true;

    void Awake() {
        particles = GetComponentInChildren<ParticleSystem>();
        // The integer overload of Random.Range excludes its upper bound, so the start angle is a
        // whole degree from 0 to 359.
        physicObj.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        // The centre of mass sits 0.1 units along the body's local up axis.
        physicObj.centerOfMass = Vector3.up * .1f;
    }

    void OnDrawGizmos() {
        Gizmos.DrawWireSphere(physicObj.transform.TransformPoint(physicObj.centerOfMass), 0.05f);
    }

    void OnDestroy() {
        if (BeforeDestroy != null) {
            BeforeDestroy.Invoke(this);
        }
    }

    void Start() {
        if (autoLayer) {
            // Pins lower on screen draw in front: y = 1.2345 gives floor(-1234.5) = -1235, and y =
            // -0.5 gives 500.
            GetComponentInChildren<SpriteRenderer>().sortingOrder = Mathf.FloorToInt(transform.position.y * -1000);
        }
    }

    void OnCollisionEnter2D(Collision2D c) {
        // One particle per unit of impact speed, so a speed of 3.7 emits 3 particles and anything
        // below 1 emits none.
        int particleCount = Mathf.FloorToInt(c.relativeVelocity.magnitude * 1f);
        // Crossing with forward gives a vector in the XY plane perpendicular to the impact
        // direction.
        Vector3 dir = Vector3.Cross(c.relativeVelocity.normalized, Vector3.forward);


        float speed = c.relativeVelocity.magnitude * .1f;

        ParticleSystem.EmitParams p = new ParticleSystem.EmitParams();

        for (int i = 0; i < particleCount; i++) {
            // The modulo cycles through the contact points when there are more particles than
            // contacts.
            p.position = c.contacts[i % c.contacts.Length].point;
            p.velocity = (dir + (Vector3) UnityEngine.Random.insideUnitCircle) * speed;
            p.startSize = UnityEngine.Random.Range(0.01f, 0.02f);
            p.startLifetime = UnityEngine.Random.Range(0.1f, 0.3f);
            p.startColor = Color.black;
            particles.Emit(p, 1);
        }

        // Speed 0–30 maps onto volume 0.1–1 and is clamped at both ends, so a speed of 15 plays at
        // 0.55.
        float volume = Mathf.Lerp(0.1f, 1f, Mathf.InverseLerp(0, 30f, c.relativeVelocity.magnitude));

        if (volume > 0) {
            collisionSound.Play(physicObj.gameObject, volume, 1);
        }

        dropped = true;

        lastCollisionPos = physicObj.transform.position;

        if (OnDropped != null) {
            OnDropped.Invoke(this);
        }


    }
}
