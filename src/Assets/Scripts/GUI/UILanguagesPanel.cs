/*
 * Hides the language panel by deactivating its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILanguagesPanel : MonoBehaviour
{
	public void Close()
	{
		gameObject.SetActive (false);
	}
}
