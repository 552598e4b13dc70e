/*
 * Watches two assigned plugs and turns their UnityEvents into two tracked states, each firing
 * events only when it changes. connectedAndReleased is re-evaluated whenever either plug raises a
 * release event. connected is re-evaluated on either plug's OnPlug or OnUnplug. Start subscribes
 * to both plugs and OnDestroy unsubscribes, so plug1 and plug2 must be set before either runs.
 */
using UnityEngine;

public class PlugConnectionEvent : MonoBehaviour {
    public Plug plug1;
    public Plug plug2;

    public UnityEngine.Events.UnityEvent onReleaseConnected;
    public UnityEngine.Events.UnityEvent onReleaseDisconnected;
    public UnityEngine.Events.UnityEvent onConnect;
    public UnityEngine.Events.UnityEvent onDisconnect;

    public bool connectedAndReleased { get; private set; }

    public bool connected { get; private set; }

    void OnDrawGizmos() {
        Draw(Color.gray);
    }

    void OnDrawGizmosSelected() {
        Draw(Color.blue);
    }

    void Draw(Color col) {
        if (!plug1 || !plug2) return;
        Gizmos.color = new Color(col.r, col.g, col.b, .5f);
        // A faint line runs from the midpoint between the plugs to this object, and a solid line
        // joins the two plugs.
        Gizmos.DrawLine(Vector3.Lerp(plug1.transform.position, plug2.transform.position, 0.5f), transform.position);
        Gizmos.color = col;
        Gizmos.DrawLine(plug1.transform.position, plug2.transform.position);
    }

    // Use this for initialization
    void Start() {
        plug1.OnReleasePlugged.AddListener(OnReleasedChanged);
        plug1.OnReleaseUnplugged.AddListener(OnReleasedChanged);
        plug2.OnReleasePlugged.AddListener(OnReleasedChanged);
        plug2.OnReleaseUnplugged.AddListener(OnReleasedChanged);

        plug1.OnPlug.AddListener(OnChanged);
        plug1.OnUnplug.AddListener(OnChanged);
        plug2.OnPlug.AddListener(OnChanged);
        plug2.OnUnplug.AddListener(OnChanged);
    }

    void OnDestroy() {
        plug1.OnReleasePlugged.RemoveListener(OnReleasedChanged);
        plug1.OnReleaseUnplugged.RemoveListener(OnReleasedChanged);
        plug2.OnReleasePlugged.RemoveListener(OnReleasedChanged);
        plug2.OnReleaseUnplugged.RemoveListener(OnReleasedChanged);

        plug1.OnPlug.RemoveListener(OnChanged);
        plug1.OnUnplug.RemoveListener(OnChanged);
        plug2.OnPlug.RemoveListener(OnChanged);
        plug2.OnUnplug.RemoveListener(OnChanged);
    }

    void OnReleasedChanged() {
        var last = connectedAndReleased;

        // Only plug1's side is checked; PlugIn and Unplug always set both sides together.
        connectedAndReleased = plug1.plugged == plug2;

        if (connectedAndReleased && !last) {
            onReleaseConnected.Invoke();
        }
        if (!connectedAndReleased && last) {
            onReleaseDisconnected.Invoke();
        }
    }
    void OnChanged() {
        var last = connected;

        // Also true when plug2 is plug1's nearest compatible plug and the two are merely close,
        // not yet joined.
        connected = plug1.closestPluggable == plug2 && plug1.isPluggedOrFixed;

        if (connected && !last) {
            onConnect.Invoke();
        }
        if (!connected && last) {
            onDisconnect.Invoke();
        }
    }
}
