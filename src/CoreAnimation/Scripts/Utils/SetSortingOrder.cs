/*
 * At Start, sets this object's renderer sorting layer to layerName by name.
 */
using UnityEngine;

public class SetSortingOrder : MonoBehaviour {

    public string layerName = "Default";

	// Use this for initialization
	void Start () {
        GetComponent<Renderer>().sortingLayerName = layerName;
	}
}
