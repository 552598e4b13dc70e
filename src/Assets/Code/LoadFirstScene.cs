/*
 * Removes its own game object as soon as it starts.
 */
using UnityEngine;

public class LoadFirstScene : MonoBehaviour
{
	void Start()
	{
		Destroy(gameObject);
	}
}
