/*
 * Builds a scene the way the game holds it and plays the poke sequence in it. SceneTest sets up
 * the frame tick, animation, character and atmosphere managers and a main camera, collects
 * animations and sub-scenes while GameScene is inactive, and Run wakes it all. StupsTests lines up
 * characters whose state machines share one StupsController: the first gets up and approaches, the
 * rest wait, and a click starts a chain of pokes that ends the scene. Begin must come before
 * Scene, Anim and Actor, and Run after them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The "scene" as the game holds it: managers, camera, GameScene with its sub-scenes (built asleep, woken by Run).
public abstract class SceneTest
{
    protected ObjectFSM scenes;
    protected GameObject world;
    protected AnimationManager animations;
    /// <summary>
    /// Animations are collected here and handed to AnimationManager in Run, so all must be made
    /// before Run.
    /// </summary>
    readonly List<SpriteAnimation> anims = new List<SpriteAnimation>();
    /// <summary>
    /// One 40 x 80 px sprite at 80 px per unit with its pivot at the bottom centre, so each actor
    /// is 0.5 units wide and 1 tall with its feet at its position.
    /// </summary>
    static Sprite sprite;

    protected void Begin(bool fast = true)
    {
        TestGame.Start().AddComponent<FrameTickManager>();
        // Fast-forward is on by default; the frame loop and sound statics are set every time
        // because they outlive a test.
        FrameTickManager.fastForward = fast;
        FrameTickManager.manualFrameAdvance = false;
        FrameTickManager.frameLoopEnabled = true;
        SoundDefinitionPlayer.isAudioEnabled = false;
        GameScene.lastSceneDirection = Direction.None;
        sprite = Sprite.Create(new Texture2D(40, 80), new Rect(0, 0, 40, 80), new Vector2(0.5f, 0f), 80);
        animations = new GameObject("AnimationManager").AddComponent<AnimationManager>();
        new GameObject("CharacterManager").AddComponent<CharacterManager>();
        new GameObject("AtmoManager").AddComponent<AtmoManager>();
        var camera = new GameObject("MainCamera");
        TestGame.Child(camera, "Camera").AddComponent<Camera>().tag = "MainCamera";
        // The camera sits at z = -10 so actors at z = 0 lie in front of it.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<MainCamera>();
        world = new GameObject("GameScene");
        // GameScene stays inactive so sub-scenes and animations can be added before it wakes.
        world.SetActive(false);
        world.AddComponent<GameScene>().subSceneFsm = scenes = TestGame.Child(world, "SubScenes").AddComponent<ObjectFSM>();
    }

    protected SubSceneState Scene(string name, params string[] exits)
    {
        var scene = TestGame.Child(scenes.gameObject, name).AddComponent<SubSceneState>();
        world.GetComponent<GameScene>().loadableScenes.Add(scene);
        // Each exit gets a new sub-scene named after it, made through Scene and so also added to
        // loadableScenes.
        foreach (var exit in exits) scene.exits.Add(new SubSceneState.SceneExit { name = exit, scene = Scene(exit) });
        return scene;
    }

    protected void Anim(string name, int frames = 1, float dx = 0, bool flip = false, GameObject prefab = null)
    {
        var anim = ScriptableObject.CreateInstance<SpriteAnimation>();
        anim.name = name;
        anim.flipDirectionAtEnd = flip;
        anim.prefab = prefab;
        var look = ScriptableObject.CreateInstance<CompoundSprite>();
        look.sprite = sprite;
        // Every frame moves by dx along x and shows the shared sprite; flip and prefab are set on
        // the animation unchanged.
        for (int i = 0; i < frames; i++) anim.frames.Add(new SpriteAnimationFrame { offset = new Vector2(dx, 0), compoundSprite = look });
        anims.Add(anim);
    }

    protected void Anims(params string[] names)
    {
        foreach (var name in names) Anim(name);
    }

    protected static T Actor<T>(GameObject parent, string name, float x = 0) where T : InteractiveObject
    {
        var g = TestGame.Child(parent, name);
        // Actors start at (x, 0); the InteractiveObject subtype is added last, after the animation
        // components.
        g.transform.position = new Vector3(x, 0, 0);
        g.AddComponent<SpriteAnimationControllerQueued>();
        var renderer = g.AddComponent<SpriteAnimationRenderer>();
        renderer.mainRenderer = g.AddComponent<SpriteRenderer>();
        renderer.pinRenderer = TestGame.Child(g, "Pin").AddComponent<SpriteRenderer>();
        renderer.movementTarget = g.transform;
        return g.AddComponent<T>();
    }

    protected static Character Person(GameObject parent, string name, float x = 0)
    {
        var person = Actor<Character>(parent, name, x);
        person.gameObject.AddComponent<ObjectFSM>();
        return person;
    }

    protected static T State<T>(Component fsm, bool start = false) where T : ObjectFSMState
    {
        // The state lives on a child named after its type; with start it also becomes the start
        // state of the ObjectFSM on fsm's object.
        var state = TestGame.Child(fsm.gameObject, typeof(T).Name).AddComponent<T>();
        if (start) fsm.GetComponent<ObjectFSM>().startState = state;
        return state;
    }

    protected void Run(SubSceneState first)
    {
        // Animations first, then the start sub-scene, then activation; two steps let the start
        // state begin.
        animations.allAnimations = anims.ToArray();
        scenes.startState = first;
        world.SetActive(true);
        TestGame.Steps(2);
    }

    protected static void Click(Vector3 world)
    {
        // The world point goes through Camera.main to screen space; press and release each take
        // one step, making one click.
        Host.MoveMouse(Camera.main.WorldToScreenPoint(world));
        Host.PressMouse(0);
        Host.Step();
        Host.ReleaseMouse(0);
        Host.Step();
    }

    protected static void StepUntil(System.Func<bool> done, int frames = 600)
    {
        // Steps up to 600 frames by default and then asserts, so a chain that never finishes fails
        // instead of running on.
        for (int i = 0; i < frames && !done(); i++) Host.Step();
        Assert.True(done());
    }
}

public class StupsTests : SceneTest
{
    StupsController controller;

    List<Character> Line(SubSceneState scene, int count)
    {
        // The animations the poke sequence plays; the walk loop has 2 frames moving -10 each and
        // the poke has 3 frames.
        Anims("anim-lie", "anim-lie-getup-side", "anim-side-leave-walk", "anim-walk-stop-stupsrelaxed", "anim-stupsrelaxed");
        Anim("anim-walk-loop-walk", 2, -10);
        Anim("anim-stupsrelaxed-stups-stupsrelaxed", 3);
        controller = TestGame.Child(scene.gameObject, "Controller").AddComponent<StupsController>();
        var line = new List<Character>();
        for (int i = 0; i < count; i++)
        {
            // People start at x = -5, -4 and so on; only Person0 gets up and approaches, the
            // others start waiting.
            var person = Person(scene.gameObject, "Person" + i, -5 + i);
            if (i == 0) State<StupsGetUpState>(person, true).controller = controller;
            if (i == 0) State<StupsApproachState>(person).controller = controller;
            State<StupsWaitState>(person, i > 0).controller = controller;
            line.Add(person);
        }
        return line;
    }

    [Fact]
    public void Job14_TheLineStandsUpAndAPokeRunsToItsEnd()
    {
        Begin();
        var stups = Scene("Stups");
        stups.nextScene = Scene("Next");
        var line = Line(stups, 7);
        Run(stups);

        // Once Person0 waits the line has formed: the camera follows Person0 and each next person
        // stands 180 / 80 = 2.25 units further right.
        StepUntil(() => line[0].fsm.currentState is StupsWaitState);
        Assert.Same(line[0].transform, GameScene.mainCamera.followTarget);
        for (int i = 1; i < 7; i++) Assert.Equal(line[0].transform.position.x + 180f / 80 * i, line[i].transform.position.x, 3);
        Assert.Equal(Direction.Left, line[4].lookDir);
        Assert.Equal(Direction.Right, line[5].lookDir);
        Assert.Same(stups, scenes.currentState);

        var poked = new List<string>();
        // Collects, in order, the names of those that finished the poke animation.
        controller.OnAnimationFinished += (c, anim) => { if (anim == "anim-stupsrelaxed-stups-stupsrelaxed") poked.Add(c.name); };
        // Half a unit above the feet is mid-sprite, so the click lands on Person0.
        Click(line[0].transform.position + Vector3.up * 0.5f);
        StepUntil(() => scenes.currentState != stups);
        Assert.Equal(new[] { "Person0", "Person1", "Person2", "Person3", "Person4" }, poked); // Person4 faces back to the one that poked it
        // After the chain, lastTouched is the clicked Person0, while activeCharacter and the
        // camera's target are the last one poked.
        Assert.Same(line[0], controller.lastTouched);
        Assert.Same(line[4], controller.activeCharacter);
        Assert.Same(line[4].transform, GameScene.mainCamera.followTarget);
        Assert.Equal("Next", scenes.currentState.name);
    }

    [Fact]
    public void ResetAll_LinesEveryoneUpAgainAndTheyWaitForAPokeThatEndsAtTheEndOfTheLine()
    {
        Begin();
        var stups = Scene("Stups");
        stups.nextScene = Scene("Next");
        var line = Line(stups, 6);
        Run(stups);
        StepUntil(() => line[0].fsm.currentState is StupsWaitState);
        foreach (var person in line) person.transform.position = Vector3.zero;

        // With everyone moved to x = 0, ResetAll sends Person0 back to approaching; once it is no
        // longer busy, the 2.25 unit spacing is back and everyone waits.
        controller.ResetAll();
        Assert.IsType<StupsApproachState>(line[0].fsm.currentState);
        StepUntil(() => !line[0].IsBusy);
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(line[0].transform.position.x + 180f / 80 * i, line[i].transform.position.x, 3);
            Assert.IsType<StupsWaitState>(line[i].fsm.currentState);
        }
        Click(line[5].transform.position + Vector3.up * 0.5f); // the end of the line
        StepUntil(() => scenes.currentState != stups);
    }
}
