/*
 * Connectors that find, attract, snap to and join a compatible partner. Every Plug registers in a
 * static list. Each FixedUpdate scans that list for the nearest plug of the opposite type and
 * direction. A grabbed plug is turned toward that partner, and a released one is pulled toward it.
 * Once the sockets are within 0.1 units, PlugIn links both sides and joins them with a zero-travel
 * SliderJoint2D. Grabbing unplugs, and releasing works out whether the plug has landed in a new
 * partner. UpdateSound edge-detects the close-or-plugged state to fire OnPlug and OnUnplug. The
 * release events report the outcome once neither plug is held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class Plug : MonoBehaviour, IGrabHandler {

    /// <summary>
    /// Registry of live plugs that FindClosestSocket scans, filled in Awake and emptied in
    /// OnDestroy.
    /// </summary>
    static List<Plug> plugs = new List<Plug>();

    public enum PlugDirection {
        Front, Back
    }
    public enum PlugType {
        Male, Female
    }

    private Rigidbody2D _rigidbody2D;

    private bool grabbed;

    public PlugType type;
    public PlugDirection direction = PlugDirection.Back;

    public Transform socketTransform;

    public bool lockPlugged;

    SliderJoint2D fixJoint;

    public Plug plugged { get; private set; }

    public Plug closestPluggable { get; private set; }

    /// <summary>
    /// The partner this plug had when it was grabbed, compared on release to decide whether the
    /// connection changed.
    /// </summary>
    private Plug beforeGrabPlugged;

    private bool isClose;
    /// <summary>
    /// Previous close-or-plugged state, so UpdateSound reacts only to changes.
    /// </summary>
    private bool lastIsCloseOrPlugged;

    public SoundDefinition plugSound;
    public SoundDefinition unplugSound;
    [FormerlySerializedAs("clickSound")]
    public SoundDefinition grabSound;
    public SoundDefinition releaseSound;

    /// <summary>
    /// Rotation blending while grabbed: at 8 units or more the plug points at the partner, and at
    /// 2.5 or less it aligns with the partner's socket.
    /// </summary>
    private float rotationInfluencePointStartDist = 8f;
    private float rotationInfluenceAlignStartDist = 2.5f;
    private float magnetStartDist = .2f;

    /// <summary>
    /// Both forces feed the attraction formula in FixedUpdate; the negative factor there makes its
    /// second term pull toward the partner as well.
    /// </summary>
    private float magneticForce2 = 10000f;
    private float magneticForce1 = -10000;

    public bool rotateBehindOtherPlug = true;

    public float defaultGrabAngle = -90;

    void Awake() {
        if (!socketTransform) {
            socketTransform = transform;
        }

        plugs.Add(this);
    }

    void OnDestroy() {
        plugs.Remove(this);
    }

    public Rigidbody2D rigidbody2D {
        // Looked up lazily on first use and cached afterwards.
        get { if (!_rigidbody2D) _rigidbody2D = GetComponent<Rigidbody2D>(); return _rigidbody2D; }
        set { _rigidbody2D = value; }
    }

    bool started;
    void Start() {
        Plug p = FindClosestSocket();
        // IsCloseTo returns false on null, so p.plugged is only read when a partner exists.
        isClose = IsCloseTo(p);
        if (isClose && !plugged && !p.plugged) {
            PlugIn(p);
        }
        // Seeds the edge detector so plugs that start connected fire no plug sound or OnPlug.
        // PlugIn's UpdateSound calls above also run before started is set, so they stay silent
        // too.
        lastIsCloseOrPlugged = isClose || plugged != null;
        started = true;
    }

    /// <summary>
    /// Also true when the sockets are close but not yet joined.
    /// </summary>
    public bool isPluggedOrFixed {
        get {
            return plugged || isClose;
        }
    }

    public UnityEvent OnReleasePlugged = new UnityEvent();
    public UnityEvent OnReleaseUnplugged = new UnityEvent();
    public UnityEvent OnPlug = new UnityEvent();
    public UnityEvent OnUnplug = new UnityEvent();

    public void OnGrabObject(PhysicsGrabObject grabber) {
        if (grabSound) {
            grabSound.Play(gameObject, 1f, 1f);
        }

        // Physics rotation is frozen while held, because FixedUpdate sets the rotation directly.
        rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        grabbed = true;
        beforeGrabPlugged = plugged;
        if (plugged) {
            // A locked plug, or one whose partner is locked, stays connected because Unplug
            // ignores the call.
            Unplug();
        }
    }

    public void OnReleaseObject(PhysicsGrabObject obj) {
        rigidbody2D.constraints = RigidbodyConstraints2D.None;
        grabbed = false;


        // The new partner is either a plug joined during the grab (possible with lockPlugged) or
        // the closest socket if it is close on release.
        Plug pluggedTo = null;
        if (plugged && !beforeGrabPlugged) {
            pluggedTo = plugged;
        } else {
            if (isClose && !plugged) {
                Plug p = FindClosestSocket();
                isClose = IsCloseTo(p);
                pluggedTo = p;
            }
        }
        UpdateSound();

        // Releasing into the same socket the plug came from counts as no change, so no unplugged
        // events or release sound fire.
        var newPlugged = beforeGrabPlugged != pluggedTo;


        if (newPlugged) {
            if (beforeGrabPlugged) {
                beforeGrabPlugged.OnReleaseUnplugged.Invoke();
            }
            if (pluggedTo == null) {
                OnReleaseUnplugged.Invoke();
            }
        }

        // PlugIn skips the release events while a plug is held, so both sides get them here
        // instead.
        if (plugged && !beforeGrabPlugged) {
            if (releaseSound) {
                releaseSound.Play(gameObject, 1f, 1f);
            }

            OnReleasePlugged.Invoke();
            plugged.OnReleasePlugged.Invoke();
        } else
          if (pluggedTo && CanPlugInto(pluggedTo)) {
            PlugIn(pluggedTo);

            if (newPlugged) {
                if (releaseSound) {
                    releaseSound.Play(gameObject, 1f, 1f);
                }
            }
        }
    }


    /// <summary>
    /// Returns the current partner if plugged. Otherwise it scans every registered plug and returns
    /// the compatible one with the shortest world distance, or null if there is none.
    /// </summary>
    private Plug FindClosestSocket() {
        if (plugged)
            return plugged;
        float dist = float.MaxValue;
        Plug closestPlug = null;

        for (int i = 0; i < plugs.Count; i++) {
            if (!CanPlugInto(plugs[i]))
                continue;

            float d = Vector3.Distance(plugs[i].socketTransform.position, socketTransform.position);

            if (d < dist) {
                dist = d;
                closestPlug = plugs[i];
            }
        }

        return closestPlug;
    }

    /// <summary>
    /// A partner must be active, a different object, unplugged, of the opposite type and of the
    /// opposite direction. A kinematic plug is excluded only when its hideIfKinematic is set.
    /// </summary>
    private bool CanPlugInto(Plug otherPlug) {
        if (!otherPlug.gameObject.activeInHierarchy) return false;

        if (otherPlug.gameObject == gameObject)
            return false;
        if (otherPlug.plugged)
            return false;
        if (type == otherPlug.type)
            return false;

        if (direction == otherPlug.direction) {
            return false;
        }

        if (otherPlug.GetComponent<Rigidbody2D>().isKinematic && otherPlug.hideIfKinematic) return false;

        return true;
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;

        Plug p = FindClosestSocket();

        if (p)
            Gizmos.DrawLine(socketTransform.position, p.socketTransform.position);
    }



    /// <summary>
    /// Plays the plug sound and fires OnPlug on a rising edge, and does the unplug equivalents on a
    /// falling edge. Before Start it only records the state.
    /// </summary>
    void UpdateSound() {
        bool currentCloseOrPlugged = isClose || plugged != null;
        if (started) {
            if (currentCloseOrPlugged && !lastIsCloseOrPlugged) {
                if (plugSound) {
                    plugSound.Play(transform.gameObject, 1, 1);
                }
                OnPlug.Invoke();
            }
            if (!currentCloseOrPlugged && lastIsCloseOrPlugged) {
                if (unplugSound) {
                    unplugSound.Play(transform.gameObject, 1, 1);
                }
                OnUnplug.Invoke();
            }
        }
        lastIsCloseOrPlugged = currentCloseOrPlugged;
    }

    public bool hideIfKinematic = true;

    void FixedUpdate() {
        // Closest plug and sound state are refreshed before the early returns, so edges are still
        // caught while plugged or with no partner.
        closestPluggable = FindClosestSocket();
        isClose = IsCloseTo(closestPluggable);

        UpdateSound();

        if (!closestPluggable) {
            return;
        }


        if (plugged) {
            return;
        }

        Vector3 dif = closestPluggable.socketTransform.position - socketTransform.position;
        dif.z = 0;
        float dist = dif.magnitude;

        if (grabbed) {
            // influencePoint runs from 0 at 2.5 units to 1 at 8, and influenceAlign is its mirror;
            // at 5.25 units both are 0.5.
            float influencePoint = Mathf.InverseLerp(rotationInfluenceAlignStartDist, rotationInfluencePointStartDist, dist);
            float influenceAlign = Mathf.InverseLerp(rotationInfluencePointStartDist, rotationInfluenceAlignStartDist, dist);
            float lookAngle;

            Vector3 targetDir;
            // relPos is this socket's position in the partner socket's local space, and its x sign
            // shows which side of the partner it is on.
            Vector3 relPos = closestPluggable.socketTransform.InverseTransformPoint(socketTransform.transform.position);
            float threshold = 0.1f;
            bool behind =
                ((type == PlugType.Female && relPos.x > threshold)
                || (type == PlugType.Male && relPos.x < -threshold));

            float flip = 0;
            if ((behind && rotateBehindOtherPlug) || influencePoint > 0) {
                // Points away from the partner. Females add 180 degrees and so face it instead.
                targetDir = -(closestPluggable.socketTransform.position - socketTransform.position).normalized;
                if (type == PlugType.Female) {
                    flip = 180;
                }
            } else {
                targetDir = closestPluggable.socketTransform.right;
            }
            lookAngle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;
            // Removes the socket's rotation offset from the body, so the socket rather than the
            // body ends up at lookAngle.
            lookAngle -= (socketTransform.rotation.eulerAngles.z - transform.rotation.eulerAngles.z);
            lookAngle += flip;

            // Nearest multiple of 360 to the current rotation. With rotation 725, startAngle is
            // 720 and LerpAngle(5, 90, 1) gives 810, which stays within the same turn instead of
            // jumping back to 90.
            float startAngle = Mathf.Round(rigidbody2D.rotation / 360) * 360;

            float angle = startAngle + Mathf.LerpAngle(rigidbody2D.rotation - startAngle, lookAngle, influenceAlign);

            // Moves only 10% of the way per physics step, smoothing the turn.
            rigidbody2D.rotation = Mathf.Lerp(rigidbody2D.rotation, angle, 0.1f);

            // Locking plugs join as soon as they are close, even while held, and free rotation
            // once joined.
            if (lockPlugged) {
                if (isClose) {
                    if (PlugIn(closestPluggable)) {
                        rigidbody2D.constraints = RigidbodyConstraints2D.None;
                    }
                }
            }

        } else {
            // No pull while the partner is being held.
            if (!closestPluggable.grabbed) {

                // Force is 0 beyond 0.6 units, rises to 10000 at 0.4, is 5000 at 0.5, is 0 at 0.2,
                // then grows again to 10000 at contact (5000 at 0.1). It always pulls toward the
                // partner's socket.
                float force = Mathf.InverseLerp(magnetStartDist, 0, dist) * magneticForce2
                    - (Mathf.InverseLerp(magnetStartDist, magnetStartDist * 2, dist)
                    - Mathf.InverseLerp(magnetStartDist * 2, magnetStartDist * 3, dist)) * magneticForce1;
                Vector3 magnetForce = (closestPluggable.socketTransform.position - socketTransform.position).normalized * force * Time.deltaTime;

                rigidbody2D.AddForce(magnetForce);

                if (isClose) {
                    PlugIn(closestPluggable);
                }
            }

        }
    }

    private float minUnplugTime = .1f;

    float lastUnplugTime = float.MinValue;

    /// <summary>
    /// Throws if either side is already plugged or the pair is incompatible. It returns false
    /// during the unplug cooldown. Otherwise it links both plugs to each other, but creates the
    /// joint only on this plug.
    /// </summary>
    public bool PlugIn(Plug other) {
        if (plugged)
            throw new UnityException(this + " is already plugged");
        if (other.plugged)
            throw new UnityException(other + " is already plugged");
        if (!CanPlugInto(other))
            throw new UnityException("cant plug into: " + other);

        if (Time.time - lastUnplugTime < minUnplugTime) return false;
        plugged = other;
        other.plugged = this;

        fixJoint = gameObject.AddComponent<SliderJoint2D>();

        // Zero-width translation limits plus a fixed angle lock the partner's socket point in
        // place relative to this body.
        JointTranslationLimits2D translationLimits = new JointTranslationLimits2D();
        translationLimits.min = 0;
        translationLimits.max = 0;

        fixJoint.autoConfigureAngle = false;
        fixJoint.autoConfigureConnectedAnchor = false;
        fixJoint.angle = 0f;
        fixJoint.useLimits = true;
        fixJoint.limits = translationLimits;
        fixJoint.connectedBody = plugged.rigidbody2D;
        fixJoint.enableCollision = true;

        fixJoint.connectedAnchor = plugged.transform.InverseTransformPoint(plugged.socketTransform.position);

        MoveToOnePoint(rigidbody2D, plugged.rigidbody2D, socketTransform, plugged.socketTransform);

        UpdateSound();
        other.UpdateSound();

        // When a held plug joins, the release events are left to OnReleaseObject.
        if (!grabbed && !plugged.grabbed) {
            OnReleasePlugged.Invoke();
            plugged.OnReleasePlugged.Invoke();
        }

        return true;
    }

    /// <summary>
    /// Only acts when both bodies are dynamic; if one or both are kinematic nothing moves. Socket
    /// angles 10 and 50 give halfRot 30: rb1 turns +20 and rb2 turns -20. Then each body shifts so
    /// its socket sits at the midpoint.
    /// </summary>
    private void MoveToOnePoint(Rigidbody2D rb1, Rigidbody2D rb2, Transform connectTransform1, Transform connectTransform2) {
        if (rb1.isKinematic && rb2.isKinematic) {
            return;
        } else
           if (!rb1.isKinematic && !rb2.isKinematic) {
            float halfRot = Mathf.LerpAngle(connectTransform1.eulerAngles.z, connectTransform2.eulerAngles.z, 0.5f);
            rb1.isKinematic = true;
            rb2.isKinematic = true;
            rb1.rotation += -Mathf.DeltaAngle(halfRot, connectTransform1.eulerAngles.z);
            rb2.rotation += -Mathf.DeltaAngle(halfRot, connectTransform2.eulerAngles.z);

            Vector3 halfPos = Vector3.Lerp(connectTransform1.position, connectTransform2.position, 0.5f);
            rb1.transform.position += halfPos - connectTransform1.position;
            rb2.transform.position += halfPos - connectTransform2.position;


            rb1.isKinematic = false;
            rb2.isKinematic = false;
        }
    }

    /// <summary>
    /// Ignores only this plug's lock, and applies the impulse along transform.right even if the
    /// partner's lock kept them joined.
    /// </summary>
    public void UnplugWithImpulse(float impulse) {
        Unplug(false);
        rigidbody2D.AddForce(transform.right * impulse, ForceMode2D.Impulse);
    }

    public void Unplug(bool ignoreLock = false) {
        if (lockPlugged && !ignoreLock) return;
        if (plugged == null) return;
        if (plugged.lockPlugged) return;
        // A mismatched pairing is logged but the unplug still proceeds.
        if (plugged.plugged != this) {
            Debug.LogError("plug was not plugged here..");
        }

        // Runs while plugged is still set, so the falling edge and unplug sound come on a later
        // FixedUpdate, once the sockets are no longer close.
        UpdateSound();
        plugged.UpdateSound();

        if (!grabbed) {
            OnReleaseUnplugged.Invoke();
            plugged.OnReleaseUnplugged.Invoke();
        }

        if (fixJoint) {
            Destroy(fixJoint);
        }

        if (plugged.fixJoint) {
            Destroy(plugged.fixJoint);
        }

        // Starts the minUnplugTime cooldown on both sides so PlugIn cannot rejoin them
        // immediately.
        plugged.lastUnplugTime = Time.time;
        lastUnplugTime = Time.time;
        plugged.plugged = null;
        plugged = null;
    }

    private bool IsCloseTo(Plug plug) {
        if (!plug) return false;
        // Distance is measured in the partner socket's local space, so that socket's scale changes
        // the 0.1 threshold.
        Vector3 dif = plug.socketTransform.InverseTransformPoint(socketTransform.position);

        if (dif.magnitude < 0.1f) {
            return true;
        }

        return false;
    }
}
