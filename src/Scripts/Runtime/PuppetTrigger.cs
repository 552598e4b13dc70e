/*
 * Reacts to a listed object entering the trigger by inverting the main camera, enabling an object
 * and playing a sound, each optional. Leaving undoes these unless the sequence has ended.
 * Releasing the left mouse button while something is inside ends it and calls FinishPhysics on
 * this object's PhysicalPuppet.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuppetTrigger : MonoBehaviour {

    public List<GameObject> triggerObjects;

    public SoundDefinition triggerEnterSound;
    public SoundDefinition triggerExitSound;

    public GameObject enableOnEnter;
    public bool invertOnEnter;

    // Use this for initialization
    void Start () {
        if (enableOnEnter) {
            // The object to enable starts hidden and appears only on entry.
            enableOnEnter.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
	    if(Input.GetMouseButtonUp(0)){
            if(entered) {
                ended = true;
                GetComponent<PhysicalPuppet>().FinishPhysics(0.1f, null);
            }
        }
    }

    bool entered;
    bool ended;

    void OnTriggerEnter2D(Collider2D c) {
        // Once ended, colliders not in the list also pass this check; the entered flag still
        // prevents effects from repeating while inside.
        if(!triggerObjects.Contains(c.gameObject) && !ended) return;
        if (entered) return;
        if (invertOnEnter) {
            GameScene.mainCamera.Invert();
        }
        if (enableOnEnter) {
            enableOnEnter.SetActive(true);
        }

        if(triggerEnterSound) {
            triggerEnterSound.Play(c.gameObject, 1, 1);
        }

        entered = true;
    }

    void OnTriggerExit2D(Collider2D c) {
        if (!entered) return;
        // After the sequence ends, leaving clears entered but keeps the inversion and the enabled
        // object.
        if (!ended) {
            if (invertOnEnter) {
                GameScene.mainCamera.Invert();
            }
            if (enableOnEnter) {
                enableOnEnter.SetActive(false);
            }
            if (triggerExitSound) {
                triggerExitSound.Play(c.gameObject, 1, 1);
            }
        }
        entered = false;
    }
}
