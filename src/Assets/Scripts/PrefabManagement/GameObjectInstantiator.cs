/*
 * Creates and destroys prefab instances either through a pool or by plain instantiation, as
 * usePooling chooses. Awake builds both instantiators from the same prefab and fills the pool up
 * front, so prefab must be set before Awake runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasicInstantiator : IInstantiator
{
	public GameObject prefab
	{
		get { return _prefab; }
		set { _prefab = value; }
	}

	private int counter = 0;

	private List<GameObject> objects = new List<GameObject> ();

	private GameObject _prefab;

	public bool DidCreate (GameObject obj)
	{
		return objects.Contains (obj);
	}

	public GameObject Create (Transform parent, Vector3 position, Quaternion rotation)
	{
		GameObject obj = Object.Instantiate (prefab);
		// Names are numbered per instantiator, e.g. Instance 0, then Instance 1.
		obj.name = string.Format ("Instance {0}", counter++);
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.transform.SetParent (parent);
		obj.SetActive (true);
		objects.Add (obj);
		return obj;
	}

	public void Destroy (GameObject obj)
	{
		if (objects.Contains (obj)) {
			objects.Remove (obj);
		}
		// Objects not created here are destroyed as well; only tracked objects are removed from
		// the list.
		Object.Destroy (obj);
	}

	public bool IsInstantiated (GameObject obj)
	{
		// Unity's overloaded null check also reports destroyed objects as not instantiated.
		return obj != null;
	}
}

public class GameObjectInstantiator : MonoBehaviour
{
	public GameObject prefab;

	public bool usePooling = true;
	public int startPoolSize = 0;

	private IInstantiator instantiator
	{
		// Read on every call, so Create and Destroy each go to whichever instantiator usePooling
		// selects at that moment.
		get { return (usePooling ? (IInstantiator)poolInstantiator : basicInstantiator); }
	}

	private GameObjectPoolInstantiator poolInstantiator;
	private BasicInstantiator basicInstantiator;

	void Awake ()
	{
		poolInstantiator = new GameObjectPoolInstantiator ();
		poolInstantiator.prefab = prefab;
		poolInstantiator.containerTransform = transform;
		poolInstantiator.objectName = name + " instance";
		poolInstantiator.FillPool (startPoolSize);

		basicInstantiator = new BasicInstantiator ();
		basicInstantiator.prefab = prefab;
	}

	public GameObject Create (Transform transform, Vector3 position, Quaternion rotation)
	{
		return instantiator.Create (transform, position, rotation);
	}

	public void Destroy (GameObject obj)
	{
		instantiator.Destroy (obj);
	}
}
