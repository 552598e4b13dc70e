/*
 * After delay, finishes the AnimationPrefabInstance on this object or its nearest parent, then
 * calls onFinished if one is given.
 */
using UnityEngine;

public class PhysicalPuppet : MonoBehaviour {

    public void FinishPhysics(float delay, System.Action onFinished) {
        this.DelayedAction(delay, () => {
            GetComponentInParent<AnimationPrefabInstance>().Finish();
            if (onFinished != null) {
                onFinished();
            }
        });
    }
}
