/*
 * Checks characters spawned through CharacterManager: action queues driven by frame ticks,
 * neighbour links in x order, camera follow, and removal when out of view or when the queue ends.
 * It also plays the scripted run intro through clicks and touches. Animations and scene come from
 * AnimationTests.Anim and Scene, and the prefab carries the queued controller and renderer on an
 * Art child. Until and Click advance game time in 0.1 s steps.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static AnimationTests;
using Object = UnityEngine.Object;

public class CharacterTests
{
    static GameObject CharacterPrefab()
    {
        var prefab = Host.NewPrefab("Character");
        prefab.AddComponent<Character>();
        var art = TestGame.Child(prefab, "Art");
        art.AddComponent<SpriteRenderer>();
        art.AddComponent<SpriteAnimationControllerQueued>();
        art.AddComponent<SpriteAnimationRenderer>().pinRenderer = TestGame.Child(art, "Pin").AddComponent<SpriteRenderer>();
        return prefab;
    }

    static void Until(Func<bool> done)
    {
        // Gives the condition up to 300 steps of 0.1 s (30 s of game time) and fails if it still
        // does not hold.
        for (int i = 0; i < 300 && !done(); i++) Host.Step(0.1f);
        Assert.True(done());
    }

    static void Click(Vector2 at)
    {
        Host.MoveMouse(at);
        Host.PressMouse(0);
        Host.Step(0.1f);
        Host.ReleaseMouse(0);
        Host.Step(0.1f);
    }

    static Vector2 Ahead(Character c)
    {
        var r = c.screenRect;
        return new Vector2(c.lookDir == Direction.Right ? (r.xMax + Screen.width) / 2 : r.xMin / 2, r.center.y);
    }

    [Fact]
    public void Job12_SpawnedCharactersActOnTicksStaySortedByXAndTheCameraFollowsWithOffset()
    {
        Scene(Anim("walk", -8, 2), Anim("turn", 0, 1, true, "female", "invert"));
        CharacterManager.instance.prefab = CharacterPrefab();
        var parent = new GameObject("Characters").transform;
        var a = CharacterManager.instance.Spawn(new Vector3(0.1f, 0, 0), parent);
        var b = CharacterManager.instance.Spawn(Vector3.zero, parent);
        Host.Step(0.1f);
        // B at x 0 sits left of a at 0.1, so b has a on its right, nobody on its left, and nobody
        // in its view direction.
        Assert.Equal(new[] { null, a }, new[] { b.nextPlayerOnLeft, b.nextPlayerOnRight });
        Assert.Null(b.nextPlayerInViewDir);

        bool turned = false;
        a.StartActionImmediately("walk");
        a.QueueAction("turn", () => turned = true);
        Assert.True(a.IsBusy);
        Assert.Equal("walk", a.currentAction);
        Assert.Equal("turn", a.queueEndAction);
        Assert.Equal(Direction.Right, a.queueEndLookDir);
        GameScene.mainCamera.SetFollowTarget(a.transform);
        a.cameraFollowOffset = new Vector3(0, 0.5f, 0);
        TestGame.Steps(2, 0.1f);
        // The turn frame's events make a female, hide the pin and invert the camera one step
        // before turn's callback fires.
        Assert.True(a.isFemale);
        Assert.False(a.GetComponentInChildren<SpriteAnimationRenderer>().pinRenderer.enabled);
        Assert.True(GameScene.mainCamera.isInverted);
        Host.Step(0.1f);
        Assert.True(turned);
        Assert.Equal(Direction.Right, a.lookDir);
        Assert.Equal(new[] { null, b }, new[] { a.nextPlayerOnLeft, a.nextPlayerInViewDir });
        // A walked 0.2 units, from 0.1 to -0.1, so it is now left of b and looking right at it.
        // The camera follows a with 0.5 added in y.
        Assert.Equal(-0.1f, a.transform.position.x, 4);
        Assert.Equal(new Vector3(-0.1f, 0.5f, 0), GameScene.mainCamera.transform.position);
    }

    [Fact]
    public void Characters_DestroyedWhenWhollyOutOfViewOrWhenTheirQueueEnds()
    {
        Scene(Anim("wave"), Anim("walk", -8, 2));
        CharacterManager.instance.prefab = CharacterPrefab();
        Character Spawn(float x, string anim)
        {
            var c = CharacterManager.instance.Spawn(new Vector3(x, 0, 0), null);
            c.StartActionImmediately(anim);
            return c;
        }
        // Edge and away differ by 0.1 unit, and only away is expected to be wholly out of view.
        // Destroyed Unity objects compare false in the checks below.
        var edge = Spawn(1.5f, "wave");
        var away = Spawn(1.6f, "wave");
        var done = Spawn(0, "walk");
        edge.destroyWhenInvisible = away.destroyWhenInvisible = done.destroyAfterQueueEnd = true;
        done.QueueAction("wave");
        TestGame.Steps(2, 0.1f);
        Assert.True(edge);
        Assert.False(away);
        Assert.True(done);
        Host.Step(0.1f);
        Assert.False(done);
    }

    [Fact]
    public void Job13_TheRunnerTurnsLeavesHitsTheWallGetsUpAndAfterTwoLeavesTheDoorCharacterEndsTheIntro()
    {
        // Each name becomes anim-<name>. Names with run or walk move -40 px a frame, and names
        // with turn flip at the end. The lockcamera one raises lockcamera, and the hitwall one
        // raises action-hitwall.
        var names = "run-loop-run run-turn-run run-turn-run-lockcamera run-hitwall-lie lie lie-getup-side side side-turn-side side-leave-walk walk-speedup-run door-walk walk-loop-walk";
        var scene = Scene(names.Split(' ').Select(n => Anim("anim-" + n, n.Contains("run") || n.Contains("walk") ? -40 : 0, 1, n.Contains("turn"),
            n.EndsWith("lockcamera") ? new[] { "lockcamera" } : n.Contains("hitwall") ? new[] { "action-hitwall" } : new string[0])).ToArray());
        GameScene.mainCamera.sceneScale = 4;
        var prefab = CharacterPrefab();
        var runner = Object.Instantiate(prefab).GetComponent<Character>();
        var door = Object.Instantiate(prefab, new Vector3(50, 0, 0), Quaternion.identity).GetComponent<Character>();
        var subScenes = new GameObject("SubScenes");
        subScenes.SetActive(false);
        var intro = TestGame.Child(subScenes, "Intro").AddComponent<SubSceneState>();
        intro.nextScene = TestGame.Child(subScenes, "Next").AddComponent<SubSceneState>();
        var states = TestGame.Child(intro.gameObject, "States").AddComponent<ObjectFSM>();
        var run = TestGame.Child(states.gameObject, "RunIntro").AddComponent<RunIntroState>();
        run.runCharacter = runner;
        run.doorCharacter = door;
        states.startState = run;
        var fsm = scene.GetComponent<GameScene>().subSceneFsm = subScenes.AddComponent<ObjectFSM>();
        fsm.startState = intro;
        subScenes.SetActive(true);
        TestGame.Steps(3, 0.1f);
        Assert.Equal("anim-run-loop-run", runner.currentAction);
        Assert.Same(runner.transform, GameScene.mainCamera.followTarget);

        Host.Touch(0, runner.screenRect.center, TouchPhase.Began);
        Host.Step(0.1f);
        Assert.True(runner.IsBusy);
        Host.Touch(0, runner.screenRect.center, TouchPhase.Ended);
        Until(() => runner.lookDir == Direction.Right);
        // Each leave goes: a click ahead, the lockcamera event drops the follow, then the runner
        // lies down where the camera locked. In the first round, a click above gets it up and a
        // click ahead sends it running again.
        for (int leave = 1; leave <= 2; leave++)
        {
            TestGame.Steps(2, 0.1f);
            Click(Ahead(runner));
            Until(() => !GameScene.mainCamera.followTarget);
            var locked = GameScene.mainCamera.transform.position.x;
            Until(() => runner.currentAction == "anim-lie");
            Assert.Equal(locked, runner.transform.position.x, 3);
            if (leave == 2) break;
            TestGame.Steps(2, 0.1f);
            var r = runner.screenRect;
            Click(new Vector2(r.center.x, (r.yMax + Screen.height) / 2));
            Until(() => runner.currentAction == "anim-side");
            TestGame.Steps(2, 0.1f);
            Click(Ahead(runner));
            Until(() => runner.currentAction == "anim-run-loop-run" && !runner.IsBusy);
        }
        Until(() => door.currentAction == "anim-run-loop-run" && !door.IsBusy);
        Click(Ahead(door));
        Until(() => fsm.currentState == intro.nextScene);
        Assert.Equal(Direction.Left, GameScene.lastSceneDirection);
    }
}
