/*
 * Singleton that builds an inactive template holding an AudioSource and a SoundInstance under a
 * "__SOUNDS" object, then pre-fills a pool of 128 copies. Create and Destroy borrow and return
 * sound objects through that pool.
 */
using UnityEngine;

public class SoundInstanceManager : MonoBehaviour
{
	private GameObject container;

	private IInstantiator instantiator;

	private GameObject prefab;

	public static SoundInstanceManager instance { get; private set; }

	private void Awake()
	{
		// Callers such as SoundDefinitionPlayer reach the manager through this static, so this
		// Awake must run before any sound plays.
		instance = this;
		container = new GameObject("__SOUNDS");
		prefab = new GameObject("_Audio prefab");
		prefab.transform.parent = container.transform;
		prefab.AddComponent<AudioSource>();
		prefab.AddComponent<SoundInstance>();
		// Keeping the template inactive stops its own SoundInstance from running LateUpdate.
		prefab.SetActive(false);
		prefab.transform.SetParent(container.transform);
		GameObjectPoolInstantiator gameObjectPoolInstantiator = new GameObjectPoolInstantiator();
		gameObjectPoolInstantiator.prefab = prefab;
		gameObjectPoolInstantiator.containerTransform = container.transform;
		gameObjectPoolInstantiator.objectName = "Temp Sound";
		gameObjectPoolInstantiator.FillPool(128);
		instantiator = gameObjectPoolInstantiator;
	}

	public SoundInstance Create()
	{
		return instantiator.Create(container.transform, Vector3.zero, Quaternion.identity).GetComponent<SoundInstance>();
	}

	public void Destroy(SoundInstance soundInstance)
	{
		instantiator.Destroy(soundInstance.gameObject);
	}
}
