/*
 * Checks CableScene1 and CableScene3 inside a GameScene whose sub-scene FSM is built in code.
 * Story makes a start state named Cable with one exit per given name, each leading back to Cable
 * when ended. Begin then activates the hierarchy and runs a frame. Tests drive plugs through the
 * PlugTests helpers or call the scene's methods directly, and follow the flow by the current
 * state's name.
 */
using UnityEngine;
using Xunit;

public class CableSceneTests
{
    // GameScene with its sub-scene FSM: the first sub-scene has an exit of each name to a sub-scene that leads back
    static SubSceneState Story(params string[] exits)
    {
        PlugTests.Scene();
        var root = new GameObject("GameScene");
        // Unity runs no Awake on an inactive object, so nothing starts before startState and the
        // exits are wired.
        root.SetActive(false);
        var scene = root.AddComponent<GameScene>();
        scene.subSceneFsm = TestGame.Child(root, "SubScenes").AddComponent<ObjectFSM>();
        var first = TestGame.Child(scene.subSceneFsm.gameObject, "Cable").AddComponent<SubSceneState>();
        scene.subSceneFsm.startState = first;
        foreach (var exit in exits)
        {
            var next = TestGame.Child(scene.subSceneFsm.gameObject, exit).AddComponent<SubSceneState>();
            next.nextScene = first;
            first.exits.Add(new SubSceneState.SceneExit { name = exit, scene = next });
        }
        return first;
    }

    static void Begin(SubSceneState first)
    {
        first.transform.root.gameObject.SetActive(true);
        TestGame.Steps(1);
    }

    static string current { get { return GameScene.instance.subSceneFsm.currentState.name; } }

    [Fact]
    public void Job18_CableScene1ShowsTheTitleOnTheFirstPlugThenInvertsAndGoesToTheNextCable()
    {
        var first = Story("title", "nextcable");
        var cableScene = first.gameObject.AddComponent<CableScene1>();
        var socket = PlugTests.NewPlug("Socket", new Vector2(.5f, 0), Plug.PlugType.Female, first.transform);
        var plug = PlugTests.NewPlug("Plug", new Vector2(-.5f, 0), Plug.PlugType.Male, first.transform);
        plug.OnReleasePlugged.AddListener(cableScene.OnReleasePlugged);
        plug.OnPlug.AddListener(cableScene.OnPlug);
        Begin(first);

        PlugTests.Grab(plug);
        PlugTests.MoveGrabbed(plug, socket.transform.position);
        PlugTests.Release();
        Assert.Equal("title", current);
        Assert.False(GameScene.mainCamera.isInverted);

        // Once title has ended, the plug is pulled and dropped away from the socket, which leaves
        // it unplugged. Plugging it back inverts the camera while still held, and the release
        // moves on to nextcable.
        first.exits[0].scene.End();
        PlugTests.Grab(plug);
        PlugTests.MoveGrabbed(plug, new Vector2(-.5f, 0));
        PlugTests.Release();
        Assert.Null(plug.plugged);
        PlugTests.Grab(plug);
        PlugTests.MoveGrabbed(plug, socket.transform.position);
        Assert.True(GameScene.mainCamera.isInverted);
        PlugTests.Release();
        Assert.Equal("nextcable", current);
    }

    [Fact]
    public void CableScene3GoesFromTwoPlugsThroughTwoUnplugsAndBothButtonsToTheNextCable()
    {
        var first = Story("sexchange", "nextcable");
        var s3 = first.gameObject.AddComponent<CableScene3>();
        string log = "";
        // Each relay appends its own name to log, so the final check fixes the order of all
        // unlocks and unplug events.
        System.Func<string, EventRelay> relay = name =>
        {
            var r = new GameObject(name).AddComponent<EventRelay>();
            r.evt.AddListener(() => log += name + " ");
            return r;
        };
        s3.unlockCable1 = relay("cable1"); s3.unlockCable2 = relay("cable2");
        s3.unlockKnob1 = relay("knob1"); s3.unlockKnob2 = relay("knob2"); s3.unlockCableEnd = relay("cableEnd");
        s3.leftCableUnplugged.AddListener(() => log += "left ");
        s3.rightCableUnplugged.AddListener(() => log += "right ");
        s3.button1 = ClickableTests.Button("Button1", new Vector2(-.5f, .5f), first.transform);
        s3.button2 = ClickableTests.Button("Button2", new Vector2(.5f, .5f), first.transform);
        s3.endCablePlug = PlugTests.NewPlug("End", Vector2.zero, Plug.PlugType.Male, first.transform);
        PlugTests.NewPlug("EndSocket", Vector2.zero, Plug.PlugType.Female, first.transform);
        Begin(first);
        var back = first.exits[0].scene;

        // The first plug-and-release opens sexchange. After it ends, another release only moves
        // the scene to waiting for the second plug.
        s3.Plug(0); s3.ReleasePlugged();
        Assert.Equal("sexchange", current);
        back.End();
        s3.ReleasePlugged();
        Assert.Equal(CableScene3.State.WaitForPlug2, s3.state);
        s3.Plug(1); s3.ReleasePlugged();
        Assert.Equal("sexchange", current);
        back.End();

        s3.Unplug(0); s3.ReleaseUnplugged();
        // Log holds a single left entry, so this call before shitFinished is set adds nothing.
        s3.UnplugLeftCable();
        s3.shitFinished = true;
        s3.UnplugLeftCable(); s3.UnplugRightCable();
        s3.Unplug(1); s3.ReleaseUnplugged();
        TestGame.Steps(1);
        Assert.Equal(CableScene3.State.WaitForButtonPress, s3.state);

        // Button 1 inverts the camera and stays in Cable. Button 2 first opens sexchange and,
        // pressed again after it ends, leads to nextcable.
        s3.button1.toggleOn = true;
        TestGame.Steps(1);
        Assert.True(GameScene.mainCamera.isInverted);
        Assert.Equal("Cable", current);
        s3.button2.toggleOn = true;
        TestGame.Steps(1);
        Assert.Equal("sexchange", current);
        back.End();
        s3.button2.toggleOn = true;
        TestGame.Steps(1);
        Assert.Equal("nextcable", current);
        Assert.Equal("cable1 cable2 knob1 left right knob2 cableEnd ", log);
    }
}
