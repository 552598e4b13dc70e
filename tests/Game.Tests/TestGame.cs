/*
 * Gives each test the game's globals without a running Game. Start resets Host, clears isQuitting
 * and sets Game.input, Game.fontManager and Game.instance. Game.instance is a component on an
 * inactive object, so its own Awake and Update never run. Steps and Child are helpers shared by
 * the tests.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Sets the game up behind its genuine-build check: what Game.Awake leaves, without an active Game.
static class TestGame
{
    public static GameObject Start()
    {
        Host.Reset();
        SetStatic("isQuitting", false);
        var game = new GameObject("Game");
        Game.input = game.AddComponent<InputManager>();
        Game.fontManager = game.AddComponent<FontManager>();
        var inactive = new GameObject("Game (never active)");
        inactive.SetActive(false);
        Game.instance = inactive.AddComponent<Game>();
        return game;
    }

    // as Game.Update sets it
    public static void SetRealDeltaTime(float seconds)
    {
        SetStatic("realDeltaTime", seconds);
    }

    static void SetStatic(string property, object value)
    {
        // GetSetMethod(true) also returns a non-public setter; a missing property or setter throws
        // here.
        typeof(Game).GetProperty(property).GetSetMethod(true).Invoke(null, new[] { value });
    }

    /// <summary>
    /// Each step advances 1/60 s unless told otherwise, so 60 steps make one second.
    /// </summary>
    public static void Steps(int frames, float deltaTime = 1f / 60f)
    {
        for (int i = 0; i < frames; i++) Host.Step(deltaTime);
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
