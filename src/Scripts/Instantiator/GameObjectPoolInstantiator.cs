/*
 * Makes copies of prefab and reuses them. FillPool makes inactive copies ahead of time under
 * containerTransform. Create pops a free copy, or makes a new one, then places and activates it.
 * Destroy calls ResetForPooling on the copy's handlers, deactivates it and pushes it back. objects
 * records every copy ever made and pool holds the free ones, so a copy counts as instantiated only
 * while it is in objects and not in pool. Copies are named objectName plus a running number from
 * 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPoolInstantiator : IInstantiator
{
	public GameObject prefab { get; set; }
	public Transform containerTransform;
	public string objectName;

	private int counter = 0;
	private List<GameObject> objects = new List<GameObject>();
	private Stack<GameObject> pool = new Stack<GameObject>();

	public void FillPool(int count)
	{
		for (int i = 0; i < count; i++) {
			pool.Push(CreateObject());
		}
	}

	GameObject CreateObject()
	{
		GameObject obj = Object.Instantiate(prefab);
		obj.name = string.Format("{0} {1}", objectName, counter++);
		obj.SetActive(false);
		obj.transform.SetParent(containerTransform);
		objects.Add(obj);
		return obj;
	}

	public bool DidCreate(GameObject obj)
	{
		return objects.Contains(obj);
	}

	public bool IsInstantiated(GameObject obj)
	{
		return obj != null && objects.Contains(obj) && !pool.Contains(obj);
	}

	public GameObject Create(Transform parent, Vector3 position, Quaternion rotation)
	{
		GameObject obj = null;
		// A pooled copy that the engine has destroyed in the meantime compares as null and is
		// dropped, so the loop keeps popping.
		while (!obj && pool.Count > 0) {
			obj = pool.Pop();
		}
		if (!obj) {
			obj = CreateObject();
		}
		obj.transform.SetParent(parent);
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive(true);
		return obj;
	}

	public void Destroy(GameObject obj)
	{
		// Objects not made here, or already back in the pool, are ignored, so a second Destroy
		// does not push the same copy twice.
		if (!IsInstantiated(obj)) {
			return;
		}
		var handlers = obj.GetComponentsImplementing<IPoolReturnHandler>();
		for (int i = 0; i < handlers.Length; i++) {
			handlers[i].ResetForPooling();
		}
		obj.SetActive(false);
		obj.transform.SetParent(containerTransform);
		pool.Push(obj);
	}
}
