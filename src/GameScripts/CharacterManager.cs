/*
 * Keeps the scene's Character list sorted left to right by x on every FrameTickManager tick, which
 * Character neighbour lookups rely on. Awake sets the static instance; Spawn instantiates the
 * prefab under a parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour 
{
    public static CharacterManager instance;

    public GameObject prefab;

    internal List<Character> players = new List<Character>();

    void Awake ()
    {
        instance = this;
    }

    void Start()
    {
        FrameTickManager.OnFrameTick += OnFrameTick;
    }

    void OnDestroy()
    {
        FrameTickManager.OnFrameTick -= OnFrameTick;
    }

    void OnFrameTick()
    {
        SortPlayers();
    }

    public void SortPlayers()
    {
        // Ascending x, so index 0 is the leftmost character.
        players.Sort((x, y) => x.transform.position.x.CompareTo(y.transform.position.x));
    }

    public Character Spawn(Vector3 pos, Transform parent)
    {
        var obj = Instantiate(prefab, pos, Quaternion.identity);
        var comp = obj.GetComponent<Character>();
        comp.transform.parent = parent;

        return comp;
    }
}
