/*
 * Plays the puppet scenes of the couple, the third and the fourth and checks their animations,
 * chain steps, scene exits and camera. Chain builds a WalkerChain prefab with a couple Walker and
 * a third Walker, an interaction area, a body object and a fourth character, and passes it with
 * the couple's anim-couple-puppet-three animation; the chain instance is only found once that
 * action has started. Fsm adds an ObjectFSM child to a scene. The tests cover, in turn, the
 * third's arrival through to the finished puppet, stepping the chain by dragging, the fourth's
 * plug and door exit, and the hands.
 */
using UnityEngine;
using Xunit;

public class WalkerTests : SceneTest
{
    static ObjectFSM Fsm(Component scene) => TestGame.Child(scene.gameObject, "Fsm").AddComponent<ObjectFSM>();

    // the puppet the couple plays: walkers (with bodies to drag), the fourth that comes to plug in, and what it knocks over
    void Chain(int steps)
    {
        Anims("anim-fourth-idle", "anim-walk-stop-fourth", "anim-fourth-beforeimpact", "anim-fourth-impact", "anim-fourth-afterimpact", "anim-fourth-plugged");
        Anim("anim-walk-loop-walk", 2, -8);
        foreach (var who in new[] { "couple", "third" })
            foreach (var step in new[] { "idle", "left", "right" }) Anim("anim-plugpuppet-walk-" + who + "-" + step, 2);
        Anim("anim-plugpuppet-walk-fourth-right", 1, 16);
        var chain = Host.NewPrefab("Chain");
        chain.AddComponent<AnimationPrefabInstance>();
        var walkers = chain.AddComponent<WalkerChain>();
        // Both counts take the same value: 2 in the first test and 1 in the drag test.
        walkers.cameraMoveStepCount = walkers.targetStepCount = steps;
        walkers.interactionArea = TestGame.Child(chain, "Area").AddComponent<BoxCollider2D>();
        walkers.physicalObject = TestGame.Child(chain, "Body");
        walkers.fourth = Person(chain, "Fourth", 2);
        foreach (var who in new[] { "couple", "third" })
        {
            // Each Walker uses its child name as its animation prefix, matching the
            // anim-plugpuppet-walk-couple and -third animations above.
            var walker = TestGame.Child(chain, who).AddComponent<Walker>();
            walker.animprefix = who;
            walker.gameObject.AddComponent<SpriteAnimationPlayer>();
            // Walkers start at (0, -1, 0), the point the drag test presses on.
            walker.transform.position = Vector3.down;
            walker.gameObject.AddComponent<Rigidbody2D>();
            walker.gameObject.AddComponent<BoxCollider2D>();
        }
        Anim("anim-couple-puppet-three", 1, 0, false, chain);
    }

    [Fact]
    public void Job17_TheThirdArrivesAndPlugsTheChainIsWalkedAndTheFourthsImpactFinishesThePuppet()
    {
        Begin();
        Anims("anim-couple-plugged", "anim-empty", "anim-walk-stop-third", "anim-third-idle", "anim-third-beforeimpact", "anim-third-impact", "anim-third-afterimpact");
        Chain(2);
        var arrive = Scene("Arrive");
        var plug = arrive.nextScene = Scene("Plug", "thirdplugged");
        var couple = Actor<InteractiveObject>(world, "Couple");
        // The third starts at x = 1.5 and is expected to stop there in anim-third-idle.
        var third = Actor<InteractiveObject>(world, "Third", 1.5f);
        var arriving = State<WalkerThirdArriveState>(Fsm(arrive), true);
        var plugging = State<WalkerThirdPlugState>(Fsm(plug), true);
        arriving.couple = plugging.couple = couple;
        arriving.third = plugging.third = third;
        Run(arrive);

        StepUntil(() => third.currentAction == "anim-third-idle");
        Assert.Equal(1.5f, third.transform.position.x, 3);
        float stopped = Time.time;
        StepUntil(() => scenes.currentState == plug);
        // The plug scene follows between 1 and 1.1 seconds after the third stops.
        Assert.InRange(Time.time - stopped, 1f, 1.1f);
        StepUntil(() => third.currentAction == "anim-third-impact");
        // While the third plays its impact, the couple plays anim-empty.
        Assert.Equal("anim-empty", couple.currentAction);

        StepUntil(() => Object.FindObjectOfType<WalkerChain>());
        var instance = Object.FindObjectOfType<WalkerChain>();
        var steps = instance.GetComponentsInChildren<Walker>();
        // Clicks at (-1, 0.2) on each step until the first walker's stepPos reaches -2.
        StepUntil(() =>
        {
            if (steps[0].stepPos > -2) Click(new Vector3(-1, 0.2f, 0));
            return steps[0].stepPos == -2;
        });
        // The body object is hidden during the fourth's impact and shown again after it.
        StepUntil(() => instance.fourth.currentAction == "anim-fourth-impact");
        Assert.False(instance.physicalObject.activeSelf);
        StepUntil(() => instance.fourth.currentAction == "anim-fourth-afterimpact");
        Assert.True(instance.physicalObject.activeSelf);
        StepUntil(() => scenes.currentState != plug);
        Assert.Equal("thirdplugged", scenes.currentState.name);
        // At the exit every walker has reached -2 and the chain instance is gone; Unity's bool
        // conversion is false for a destroyed object.
        Assert.All(steps, w => Assert.Equal(-2, w.stepPos));
        Assert.False(instance);
        TestGame.Steps(200);
        // After 200 more steps the camera has settled at x = -0.4.
        Assert.Equal(-0.4f, GameScene.mainCamera.transform.position.x, 3);
    }

    [Fact]
    public void DraggingAWalkerStepsTheChainTheFourthWalksInAndMeetsItBackAtTheStart()
    {
        Begin();
        // Only this test adds PhysicsTouchInput to the input object before it drags.
        Game.input.gameObject.AddComponent<PhysicsTouchInput>();
        Chain(1);
        var scene = Scene("Plug");
        var couple = Actor<InteractiveObject>(scene.gameObject, "Couple");
        Run(scene);
        bool finished = false;
        couple.StartActionImmediately("anim-couple-puppet-three", () => finished = true);
        TestGame.Steps(10);
        var instance = Object.FindObjectOfType<WalkerChain>();

        // Presses on the walkers at (0, -1), drags to (1.5, -1.2) and releases; with a one-step
        // chain, each walker ends at stepPos 1.
        Host.MoveMouse(Camera.main.WorldToScreenPoint(Vector3.down));
        Host.PressMouse(0);
        TestGame.Steps(2);
        Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(1.5f, -1.2f)));
        Host.Step();
        Host.ReleaseMouse(0);
        Assert.All(instance.GetComponentsInChildren<Walker>(), w => Assert.Equal(1, w.stepPos));
        // After the drag the fourth walks in and stops; one click then returns every walker to 0
        // and ends the couple's action, which sets finished.
        StepUntil(() => instance.fourth.currentAction == "anim-walk-stop-fourth");
        Click(new Vector3(-1, 0.2f, 0));
        StepUntil(() => finished);
        Assert.All(instance.GetComponentsInChildren<Walker>(), w => Assert.Equal(0, w.stepPos));
    }

    [Fact]
    public void TheFourthPlugsInAndAfterThePuppetUnplugsAndWalksOutOfTheDoorFollowedByTheCamera()
    {
        Begin();
        Anims("anim-couple-plugged", "anim-third-plugged", "anim-empty", "anim-walk-stop-fourth", "anim-fourth-beforeimpact", "anim-fourth-impact",
            "anim-fourth-afterimpact", "anim-fourth-plugged", "anim-couple-puppet-four", "anim-fourth-unplugged", "anim-walk-door");
        Anim("anim-walk-loop-walk", 2, -8);
        Anim("anim-fourth-unplugged-walk", 1, 0, true);
        var plug = Scene("Fourth");
        var door = Scene("Door", "door-exit");
        // The exit named fourthfinished leads to the door scene, whose own exit name is door-exit.
        plug.exits.Add(new SubSceneState.SceneExit { name = "fourthfinished", scene = door });
        var couple = Actor<InteractiveObject>(world, "Couple");
        var third = Actor<InteractiveObject>(world, "Third");
        var fourth = Person(world, "Fourth", 2);
        fourth.transform.position = new Vector3(2, -0.5f, 0);
        var fsm = Fsm(plug);
        // There are two WalkerUnplugState instances: the second state of the fourth scene and the
        // starting state of the door scene.
        var states = new ObjectFSMState[] { State<WalkerFourthPlugState>(fsm, true), State<WalkerUnplugState>(fsm), State<WalkerUnplugState>(Fsm(door), true) };
        // dynamic lets one loop set couple, third and fourth on three state objects of different
        // types that have no shared declared type.
        foreach (dynamic state in states)
        {
            state.couple = couple;
            state.third = third;
            state.fourth = fourth;
        }
        Run(plug);

        // During the fourth's impact the couple and the third both play anim-empty; during the
        // four-puppet animation the fourth plays it.
        StepUntil(() => fourth.currentAction == "anim-fourth-impact");
        Assert.Equal("anim-empty", couple.currentAction);
        Assert.Equal("anim-empty", third.currentAction);
        StepUntil(() => couple.currentAction == "anim-couple-puppet-four");
        Assert.Equal("anim-empty", fourth.currentAction);
        // When the door scene begins, the fourth scene's machine is in its unplug state.
        StepUntil(() => scenes.currentState == door);
        Assert.Same(states[1], fsm.currentState);

        StepUntil(() => scenes.currentState != door);
        Assert.Equal("door-exit", scenes.currentState.name);
        // After the door exit the fourth is drawn on sorting layer Front2 and becomes the camera's
        // follow target; after 200 steps the camera's x and y equal the fourth's, and the Vector2
        // casts ignore z.
        Assert.Equal("Front2", fourth.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Same(fourth.transform, GameScene.mainCamera.followTarget);
        TestGame.Steps(200);
        Assert.Equal((Vector2)fourth.transform.position, (Vector2)GameScene.mainCamera.transform.position);
    }

    [Fact]
    public void TheFingersAndHandsShowTheirPuppetsAndTheRightHandsGrabJoinsTheHands()
    {
        Begin();
        Anims("anim-puppet-twofingers", "anim-handL-puppet", "anim-handR-puppet", "anim-empty", "anim-hands_disconnect-puppet");
        Anim("anim-handL-approach", 2, 8);
        Anim("anim-handR-approachgrab", 2, -8);
        var scene = Scene("Hands");
        var fingers = Actor<InteractiveObject>(scene.gameObject, "Fingers");
        // StartFingersState on its own child object sets the fingers' action, so right after Run
        // the fingers play the two-finger puppet.
        TestGame.Child(scene.gameObject, "Start").AddComponent<StartFingersState>().fingers = fingers;
        var left = Actor<InteractiveObject>(scene.gameObject, "Left", -1);
        var right = Actor<InteractiveObject>(scene.gameObject, "Right", 1);
        var fsm = Fsm(scene);
        var puppets = State<TwoHandsFingersState>(fsm, true);
        var plug = State<TwoHandsPlugState>(fsm);
        puppets.leftHand = plug.leftHand = left;
        puppets.rightHand = plug.rightHand = right;
        plug.bothHands = Actor<InteractiveObject>(scene.gameObject, "Both");
        Run(scene);

        Assert.Equal("anim-puppet-twofingers", fingers.currentAction);
        Assert.Equal("anim-handL-puppet", left.currentAction);
        Assert.Equal("anim-handR-puppet", right.currentAction);
        // Switching straight to the plug state starts the left hand's approach at once.
        fsm.SetStateByType<TwoHandsPlugState>();
        Assert.Equal("anim-handL-approach", left.currentAction);
        // Once both hands play the disconnect animation, each single hand shows anim-empty and the
        // right hand is still at x = 1.
        StepUntil(() => plug.bothHands.currentAction == "anim-hands_disconnect-puppet");
        Assert.Equal("anim-empty", left.currentAction);
        Assert.Equal("anim-empty", right.currentAction);
        Assert.Equal(1f, right.transform.position.x, 3);
    }
}
