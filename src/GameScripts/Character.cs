/*
 * Player character that looks up neighbours in CharacterManager's list, which is kept sorted by x
 * position, and shows or hides an overlay renderer through a gender flag. Neighbour lookups skip
 * inactive characters and return null past either end of the list, and FindPlayerInDir walks those
 * links. Start registers the character with the manager and OnDestroy removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : InteractiveObject
{
    /// <summary>
    /// Stored as the inverse of showOverlay, so female characters have the pin overlay hidden in
    /// LateUpdate.
    /// </summary>
    public bool isFemale
    {
        get
        {
            return !showOverlay;
        }
        set
        {
            showOverlay = !value;
        }
    }

    public Character nextPlayerOnRight
    {
        get
        {
            // Higher indexes lie further right because the list is sorted by x; if this character
            // is not listed, IndexOf gives -1 and the search begins at index 0.
            int idx = CharacterManager.instance.players.IndexOf(this);

            do { idx++; }
            while (
                idx <= CharacterManager.instance.players.Count - 1 && 
                !CharacterManager.instance.players[idx].gameObject.activeInHierarchy);

            if (idx >= CharacterManager.instance.players.Count)
                return null;

            return CharacterManager.instance.players[idx];
        }
    }

    public Character nextPlayerOnLeft
    {
        get
        {
            // Mirror of the right-hand search; an unlisted character starts at -2 and gets null.
            int idx = CharacterManager.instance.players.IndexOf(this);

            do { idx--; }
            while (
                idx >= 0 && 
                !CharacterManager.instance.players[idx].gameObject.activeInHierarchy);

            if (idx < 0)
                return null;

            return  CharacterManager.instance.players[idx];
        }
    }

    /// <summary>
    /// Follows neighbour links one step at a time until it reaches target or runs out.
    /// </summary>
    public bool FindPlayerInDir(Character target, Direction dir)
    {
        for(var result = NextPlayerInDir(dir); result != null; result = result.NextPlayerInDir(dir))
            if (result == target)
                return true;
        return false;
    }

    public Character nextPlayerOnBack
    {
        get
        {
            // Any lookDir other than Left treats the left side as the back.
            return lookDir == Direction.Left ? nextPlayerOnRight : nextPlayerOnLeft;
        }
    }

    public Character nextPlayerInViewDir
    {
        get
        {
            return lookDir == Direction.Right ? nextPlayerOnRight : nextPlayerOnLeft;
        }
    }

    /// <summary>
    /// Any dir other than Right, including None, searches left.
    /// </summary>
    public Character NextPlayerInDir(Direction dir)
    {
        return dir == Direction.Right ? nextPlayerOnRight : nextPlayerOnLeft;
    }

    public ObjectFSM fsm
    {
        get
        {
            // Looked up on first access and cached.
            if (_fsm == null)
                _fsm = GetComponent<ObjectFSM>();

            return _fsm;
        }
    }

    private ObjectFSM _fsm;

    public GameObject text;
    public Transform textPosition;

    public bool showOverlay = true;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Start()
    {
        // Sorting right away keeps neighbour lookups correct before the next frame tick.
        CharacterManager.instance.players.Add(this);
        CharacterManager.instance.SortPlayers();

        base.Start();
    }

    protected override void LateUpdate()
    {
        // Applied every frame so changes from animation events show at once.
        animationRenderer.pinRenderer.enabled = showOverlay;

        base.LateUpdate();
    }

    protected override void OnDestroy()
    {
        CharacterManager.instance.players.Remove(this);

        base.OnDestroy();
    }

    protected override void OnAnimationEvent(string eventName)
    {
        // Animation events named "male" and "female" switch the flag.
        if (eventName == "male")
        {
            isFemale = false;
        }

        if (eventName == "female")
        {
            isFemale = true;
        }

        base.OnAnimationEvent(eventName);
    }
}
