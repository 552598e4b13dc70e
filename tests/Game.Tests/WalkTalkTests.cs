/*
 * Plays the walk and talk scenes through SceneTest's helpers and checks where characters move,
 * which animations they play, and which scene or state follows. NewPin gives a GameObject the
 * particle system, sprite, rigidbody, box collider and Pin component that a pin needs, wires the
 * Pin to its body, its collider and an empty SoundDefinition, and places it at the given x. The
 * walk test uses it for the scene's two pins, and the spawner test uses it for the prefab the
 * spawner copies. The theory runs one two-line dialog for each ending type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WalkTalkTests : SceneTest
{
    static Pin NewPin(GameObject g, float x)
    {
        g.transform.position = new Vector3(x, 0, 0);
        g.AddComponent<ParticleSystem>();
        g.AddComponent<SpriteRenderer>();
        var body = g.AddComponent<Rigidbody2D>();
        var collider = g.AddComponent<BoxCollider2D>();
        var pin = g.AddComponent<Pin>();
        pin.physicObj = body;
        pin.groundCollider = collider;
        pin.collisionSound = ScriptableObject.CreateInstance<SoundDefinition>();
        return pin;
    }

    [Fact]
    public void Job15_TheCharacterWalksToTheDroppedPinAndTwoCutsEndTheWalk()
    {
        Begin();
        Anims("anim-sexchange-crouch-reverse", "anim-sexchange-turn-reverse", "anim-sexchange-idle", "anim-sexchange-idle-side", "anim-side",
            "anim-walk-stop-turn-sexchange-idle", "anim-walk-stop-sexchange-idle", "anim-sexchange-plugpins", "anim-sexchange-idlewait",
            "anim-walk-stop-talkpc", "anim-talkpc-switch-talkpc", "anim-talkpc", "anim-talknpc");
        foreach (var turn in new[] { "anim-sexchange-idle-turn-side", "anim-side-turn-side", "anim-walk-turn-walk" }) Anim(turn, 1, 0, true);
        Anim("anim-side-leave-walk", 1, -16);
        Anim("anim-walk-loop-walk", 2, -16);
        Anim("anim-walk-stop-side", 1, -16);
        // The second argument is the exit name that is checked when the walk scene ends.
        var walk = Scene("Walk", "shitfinished");
        // The character starts at x = -0.8, left of the first pin at 0.8 and right of the second
        // pin at -0.3.
        var person = Person(walk.gameObject, "Person", -0.8f);
        var ground = TestGame.Child(walk.gameObject, "Ground").AddComponent<BoxCollider2D>();
        var fsm = TestGame.Child(walk.gameObject, "Fsm").AddComponent<ObjectFSM>();
        var state = State<WalkSceneState>(fsm, true);
        state.character = person;
        state.pin1 = NewPin(TestGame.Child(walk.gameObject, "Pin1"), 0.8f);
        state.pin2 = NewPin(TestGame.Child(walk.gameObject, "Pin2"), -0.3f);
        state.pin1.gameObject.SetActive(false);
        state.pin2.gameObject.SetActive(false);
        state.pinsOnGround = TestGame.Child(walk.gameObject, "PinsOnGround");
        var talk = State<TalkApproachState>(fsm);
        talk.player = person;
        talk.npc = Person(walk.gameObject, "Npc", 5);
        Run(walk);

        // Landing the first pin on the ground sends the character to it; it stops facing right in
        // anim-side, within 0.3 of the pin's x of 0.8.
        Host.Collide(state.pin1.groundCollider, ground, Vector2.down * 2);
        StepUntil(() => person.currentAction == "anim-side");
        Assert.Equal(Direction.Right, person.lookDir);
        Assert.InRange(person.transform.position.x, 0.5f, 1.1f);

        var camera = GameScene.mainCamera;
        // With both pins at x = 2.2, one step later the camera sits at its world width in x and is
        // flipped.
        foreach (var pin in new[] { state.pin1, state.pin2 }) pin.transform.position = new Vector3(2.2f, 0, 0);
        Host.Step();
        Assert.Equal(camera.worldSize.x, camera.transform.position.x, 3);
        Assert.True(camera.isInverted);

        // Moving both pins far left ends the walk: the scene leaves through its exit, the machine
        // moves on to the talk approach, and the first pin is hidden.
        foreach (var pin in new[] { state.pin1, state.pin2 }) pin.transform.position = new Vector3(-5f, 0, 0);
        StepUntil(() => scenes.currentState != walk);
        Assert.Contains("anim-walk-stop-turn-sexchange-idle", person.GetComponentInChildren<SpriteAnimationControllerQueued>(true).animQueueHistory); // turned left first
        Assert.Equal("shitfinished", scenes.currentState.name);
        Assert.Same(talk, fsm.currentState);
        Assert.False(state.pin1.gameObject.activeSelf);
    }

    [Fact]
    public void PinSpawner_DropsPinsAtTheMouseThatIgnoreEachOtherAndForgetsDestroyedOnes()
    {
        Begin();
        Run(Scene("Empty"));
        new GameObject("Ground").AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
        var spawner = new GameObject("Spawner").AddComponent<PinSpawner>();
        // The prefab gets the pin components that the spawner copies into each pin.
        spawner.pinPrefab = Host.NewPrefab("Pin");
        NewPin(spawner.pinPrefab, 0);
        var dropped = new List<Pin>();
        spawner.OnPinDropped += dropped.Add;
        var at = new[] { new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.25f, 0) };
        // Each click drops a pin exactly at the clicked world point.
        foreach (var point in at) Click(point);

        Assert.Equal(2, spawner.pins.Count);
        // After both drops, no pin is still held.
        Assert.Null(spawner.activePin);
        for (int i = 0; i < 2; i++) Assert.Equal(at[i], spawner.pins[i].transform.position);
        // Dropped pins are set to ignore collisions with each other.
        Assert.True(Physics2D.GetIgnoreCollision(spawner.pins[0].groundCollider, spawner.pins[1].groundCollider));
        // Only the pin that hits the ground is reported through OnPinDropped.
        Host.Collide(spawner.pins[1].groundCollider, Object.FindObjectOfType<BoxCollider2D>(), Vector2.down);
        Assert.Equal(new[] { spawner.pins[1] }, dropped);

        var first = spawner.pins[0];
        // Unity destroys the object at the end of the frame, so the list is checked after a step;
        // by then the spawner has removed the destroyed pin.
        Object.Destroy(first.gameObject);
        Host.Step();
        Assert.DoesNotContain(first, spawner.pins);
        Assert.Single(spawner.pins);
    }

    /// <summary>
    /// Each row gives an ending, whether the NPC and the player walk off, and the expected scene
    /// exit; null means the talk hands control back to the approach state instead.
    /// </summary>
    [Theory]
    [InlineData(DialogData.DialogEndingType.NPCLeavePlayerSad, true, false, "talkfinished")]
    [InlineData(DialogData.DialogEndingType.PlayerLeaveNPCSad, false, true, null)]
    [InlineData(DialogData.DialogEndingType.PlayerLeaveNPCHappy, false, true, null)]
    [InlineData(DialogData.DialogEndingType.BothLeave, true, true, null)]
    public void Job16_TheNpcIsBroughtTheDialogIsSpokenAndItsEndingSwitchesOffAndEndsOrBringsTheNext(
        DialogData.DialogEndingType ending, bool npcLeaves, bool playerLeaves, string exit)
    {
        Begin(false);
        Anims("anim-walk-stop-talkpc", "anim-talkpc-switch-talkpc", "anim-talkpc", "anim-talknpc", "anim-talkpc-talk-talkpc",
            "anim-talknpc-talk-talknpc", "anim-talkpc-wait-talkpc", "anim-talknpc-wait-talknpc", "anim-talknpc-talkpcsad",
            "anim-talkpc-talkpcsad", "anim-talkpcsad-wait-talkpcsad", "anim-talkpcsad");
        Anim("anim-walk-loop-walk", 2, -1);
        Anim("anim-talknpc-turn-leave-walk", 1, 0, true);
        var scene = Scene("Talk", "talkfinished");
        var player = Person(scene.gameObject, "Player");
        var npc = Person(scene.gameObject, "Npc", 9);
        foreach (var c in new[] { player, npc })
        {
            c.text = TestGame.Child(c.gameObject, "Bubble");
            c.text.AddComponent<Text>();
            c.text.AddComponent<LocalizedText>();
            c.text.SetActive(false);
            // Each bubble is placed from its character's own transform and starts hidden.
            c.textPosition = c.transform;
        }
        var fsm = TestGame.Child(scene.gameObject, "Fsm").AddComponent<ObjectFSM>();
        var approach = State<TalkApproachState>(fsm, true);
        var talk = State<TalkState>(fsm);
        approach.player = talk.player = player;
        approach.npc = talk.npc = npc;
        talk.switchSound = ScriptableObject.CreateInstance<SoundDefinition>();
        talk.dialog = TestGame.Child(scene.gameObject, "Dialog").AddComponent<Dialog>();
        talk.dialog.secondsPerLine = 0.5f;
        var data = ScriptableObject.CreateInstance<DialogData>();
        data.endingType = ending;
        data.lines.Add(new DialogData.Line { playerSpeaks = true, key = "hi" });
        data.lines.Add(new DialogData.Line { key = "bye" });
        // One dialog of two lines: the player says hi, then the NPC says bye.
        talk.dialog.dialogs.Add(data);
        Run(scene);
        GameScene.mainCamera.sceneScale = 2;
        var said = new List<string>();
        // Records each finished line as speaker name and bubble text, which fixes the expected
        // order of speakers.
        talk.dialog.OnEndTalking += c => said.Add(c.name + ":" + c.text.GetComponent<Text>().text);

        StepUntil(() => fsm.currentState == talk);
        float playerX = player.transform.position.x, npcX = npc.transform.position.x;
        // When the talk begins, the NPC stands 189/80 units, about 2.36, left of the player, and
        // the camera is flipped.
        Assert.Equal(-189f / 80, npcX - playerX, 3);
        Assert.True(GameScene.mainCamera.isInverted);
        var at = new float[2];
        // Captures both x positions when the talk state exits; in the scene-exit case they are
        // read again after the scene has switched, overwriting those values.
        UnityEngine.Events.UnityAction measure = () => { at[0] = npc.transform.position.x; at[1] = player.transform.position.x; };
        talk.onExit.AddListener(measure);
        StepUntil(() => exit == null ? fsm.currentState == approach : scenes.currentState.name == exit, 3000);
        if (exit != null) measure();
        Assert.Equal(new[] { "Player:hi", "Npc:bye" }, said);
        Assert.Equal(AtmoType.Inside, GameScene.atmoManager.activeAtmo);
        // Leaving means the NPC ended left of where the talk began and the player ended right of
        // it; a flag is false when that character stayed.
        Assert.Equal(npcLeaves, at[0] < npcX);
        Assert.Equal(playerLeaves, at[1] > playerX);
    }
}
