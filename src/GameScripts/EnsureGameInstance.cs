/*
 * Spawns the Game prefab when no Game exists, then removes itself.
 */
using UnityEngine;

public class EnsureGameInstance : MonoBehaviour {
    public GameObject gamePrefab;
    
    void Awake () {
        if (!Game.instance)
            Instantiate(gamePrefab);

        Destroy(gameObject);
    }
}
