/*
 * Runs the start path with a real Game component. EnsureGameInstance instantiates the prefab, and
 * Game fills its static instance, input and font manager. The run then ends: Host.Step reports
 * false from the first frame on, with Game.isQuitting set.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Job01_TheGenuineCheckRefusesTheStandInAndTheRunEnds()
    {
        Host.Reset();
        Game.instance = null;
        var prefab = Host.NewPrefab("Game");
        prefab.AddComponent<Game>();
        prefab.AddComponent<InputManager>();
        prefab.AddComponent<FontManager>();
        var ensure = new GameObject("EnsureGameInstance");
        ensure.SetActive(false);
        ensure.AddComponent<EnsureGameInstance>().gamePrefab = prefab;
        ensure.SetActive(true);

        Assert.Equal("Game(Clone)", Game.instance.name);
        Assert.Same(Game.instance.GetComponent<InputManager>(), Game.input);
        Assert.Same(Game.instance.GetComponent<FontManager>(), Game.fontManager);
        Assert.False(Host.Step());
        Assert.True(Game.isQuitting);
        Assert.False(Host.Step());
        // Cleared so later tests, which set Game.instance themselves through TestGame.Start, do
        // not see this run's Game.
        Game.instance = null;
    }
}
