using UnityEngine;

public interface IInstantiator {
	/// Returns true if the provided game object was created by this instantiator
	bool DidCreate(GameObject obj);
	/// Returns true if the provided game object is currently instantiated by this instantiator
	bool IsInstantiated(GameObject obj);
	GameObject Create(Transform parent, Vector3 position, Quaternion rotation);
	void Destroy(GameObject obj);

	/// <summary>
	/// The prefab can be set, so objects created before a change may use another prefab.
	/// </summary>
	GameObject prefab { get; set; }
}
