using System.Collections;
using UnityEngine;

public class TimedSceneEnd : MonoBehaviour {
	public float time = 3f;

	IEnumerator Start () {
		yield return new WaitForSeconds(time);
		// Waits time seconds, then ends the subscene at the end of that frame.
		this.DoActionAtEndOfFrame(() => {
			GetComponentInParent<SubSceneState>().End();
		});
	}
}
