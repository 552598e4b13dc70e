/*
 * Spawns a Pin from pinPrefab on each left mouse press and moves its physics body to the point
 * under the cursor. The pin stays flagged as spawning until the button is released. Each spawned
 * pin is kept in pins so that later pins can ignore collisions with its ground collider. A pin
 * leaves the list through its BeforeDestroy event, and its first OnDropped event is forwarded
 * through OnPinDropped.
 */
using UnityEngine;

public class PinSpawner : MonoBehaviour
{
    public GameObject pinPrefab;
    public Pin activePin;
    public System.Collections.Generic.List<Pin> pins = new System.Collections.Generic.List<Pin>();
    public event System.Action<Pin> OnPinDropped; 

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        var mousePos = (Vector3)Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition)).point;

        if (Input.GetMouseButtonDown(0))
        {
            // The random y lies between -0.8 and -0.6 and is then capped at 0.05 below the cursor.
            // For example, a cursor at y -0.7 and a roll of -0.65 give -0.75.
            Vector3 randomOffsetFromMouse = Vector3.up * Random.Range(-0.6f, -0.8f);
            randomOffsetFromMouse.y = Mathf.Min(randomOffsetFromMouse.y, mousePos.y - 0.05f);
            activePin = Instantiate(pinPrefab, randomOffsetFromMouse, Quaternion.identity).GetComponent<Pin>();
            activePin.OnDropped += OnDropped;
            activePin.BeforeDestroy += BeforeDestroy;
            activePin.physicObj.AddTorque(Random.Range(-1f, 1f));
            // Collisions are ignored in both directions: the new pin's pieces against each old
            // pin's ground collider, and each old pin's pieces against the new pin's ground
            // collider.
            for (var i = 0; i < pins.Count; i++)
            {
                var pieces = activePin.physicObj.GetComponentsInChildren<Collider2D>();
                for (var j = 0; j < pieces.Length; j++)
                {
                    Physics2D.IgnoreCollision(pieces[j], pins[i].groundCollider);
                }
                var pieces2 = pins[i].physicObj.GetComponentsInChildren<Collider2D>();
                for (var j = 0; j < pieces2.Length; j++)
                {
                    Physics2D.IgnoreCollision(pieces2[j], activePin.groundCollider);
                }
            }
            // Only the physics body moves to the cursor; the pin's root keeps the offset position
            // chosen above.
            activePin.physicObj.transform.position = mousePos;
            activePin.isSpawning = true;
            pins.Add(activePin);
        }

        if (Input.GetMouseButtonUp(0) && activePin)
        {
            activePin.isSpawning = false;
            activePin = null;
        }
    }

    public void OnDropped(Pin pin)
    {
        // Unsubscribing here means later drop events from the same pin are no longer forwarded.
        pin.OnDropped -= OnDropped;
        if (OnPinDropped != null) {
            OnPinDropped(pin);
        }
    }

    public void BeforeDestroy(Pin pin)
    {
        pin.BeforeDestroy -= BeforeDestroy;
        pins.Remove(pin);
    }
}
