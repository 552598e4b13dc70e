/*
 * Checks the sprite animation stack by driving time with Host.Step and, in some tests, calling
 * UpdateAnimation by hand. Animations built in code play through queued and simple controllers,
 * show their frame art, move the object by their offsets, flip, play sounds and raise events.
 * Further checks cover the screen-rect helpers, the frame tick clock and the simple sprite player.
 * Scene resets static FrameTickManager flags because they outlive a single test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class AnimationTests
{
    /// <summary>
    /// A 40×40 px texture at 80 pixels a unit, so every frame sprite spans half a world unit.
    /// </summary>
    internal static Sprite Blank() => Sprite.Create(new Texture2D(40, 40), new Rect(0, 0, 40, 40), new Vector2(0.5f, 0.5f), 80);

    // frames moving dx pixels each (80 px a unit); the events are on the last frame
    internal static SpriteAnimation Anim(string name, float dx = 0, int frames = 1, bool flip = false, params string[] events)
    {
        var anim = ScriptableObject.CreateInstance<SpriteAnimation>();
        anim.name = name;
        anim.flipDirectionAtEnd = flip;
        for (int i = 0; i < frames; i++)
        {
            // Each frame gets its own CompoundSprite, so Assert.Same can tell which frame a
            // renderer shows. Example: Anim("walk", -8, 2, true) moves -16 px in all, -0.2 units,
            // and turns round at its end.
            var art = ScriptableObject.CreateInstance<CompoundSprite>();
            art.sprite = Blank(); art.shadowSprite = Blank(); art.shadowSpriteMirrored = Blank(); art.additionalSprite = Blank();
            anim.frames.Add(new SpriteAnimationFrame { offset = new Vector2(dx, 0), compoundSprite = art, events = i == frames - 1 ? events.ToList() : new List<string>() });
        }
        return anim;
    }

    // the Game object behind the check with its frame ticks, and the "scene": managers, camera, then GameScene
    internal static GameObject Scene(params SpriteAnimation[] anims)
    {
        var game = TestGame.Start();
        // These statics keep whatever an earlier test set, so they are reset before
        // FrameTickManager is added.
        FrameTickManager.frameLoopEnabled = true;
        FrameTickManager.manualFrameAdvance = FrameTickManager.fastForward = false;
        game.AddComponent<FrameTickManager>();
        new GameObject("AnimationManager").AddComponent<AnimationManager>().allAnimations = anims;
        new GameObject("CharacterManager").AddComponent<CharacterManager>();
        var mainCamera = new GameObject("MainCamera");
        TestGame.Child(mainCamera, "Camera").AddComponent<Camera>().tag = "MainCamera";
        mainCamera.AddComponent<MainCamera>();
        var scene = new GameObject("GameScene");
        scene.AddComponent<GameScene>();
        Host.Step(0.1f);
        return scene;
    }

    /// <summary>
    /// Puppet is the root SpriteRenderer plus child renderers for the shadow, mirrored shadow and
    /// pin; Job11 maps them to shadowSprite, shadowSpriteMirrored and additionalSprite.
    /// </summary>
    static SpriteAnimationRenderer Puppet()
    {
        var puppet = new GameObject("Puppet");
        puppet.AddComponent<SpriteRenderer>();
        puppet.AddComponent<SpriteAnimationControllerQueued>();
        var renderer = puppet.AddComponent<SpriteAnimationRenderer>();
        renderer.shadowRenderer = TestGame.Child(puppet, "Shadow").AddComponent<SpriteRenderer>();
        renderer.shadow2Renderer = TestGame.Child(puppet, "Shadow2").AddComponent<SpriteRenderer>();
        renderer.pinRenderer = TestGame.Child(puppet, "Pin").AddComponent<SpriteRenderer>();
        return renderer;
    }

    /// <summary>
    /// Works for any relay type with public fields named controller and onEvent (a UnityEvent). A
    /// missing field makes GetField return null and the call throw. Each event appends entry to
    /// log.
    /// </summary>
    static T Relay<T>(SpriteAnimationControllerBase controller, List<string> log, string entry) where T : MonoBehaviour
    {
        var relay = controller.gameObject.AddComponent<T>();
        typeof(T).GetField("controller").SetValue(relay, controller);
        ((UnityEvent)typeof(T).GetField("onEvent").GetValue(relay)).AddListener(() => log.Add(entry));
        return relay;
    }

    [Fact]
    public void Job11_APlayedAnimationShowsItsFramesSoundsMovesFlipsAndRelaysEvents()
    {
        var walk = Anim("walk", -8, 2, true, "step");
        var clip = AudioClip.Create("step", 44100, 1, 44100, false);
        walk.frames[0].sound = ScriptableObject.CreateInstance<SoundDefinition>();
        walk.frames[0].sound.clips.Add(clip);
        SoundDefinitionPlayer.isAudioEnabled = true;
        Scene(walk, Anim("wave"));
        var listener = new GameObject("Listener");
        listener.AddComponent<VirtualAudioListener>();
        listener.AddComponent<SoundInstanceManager>();
        var renderer = Puppet();
        var controller = (SpriteAnimationControllerQueued)renderer.controller;
        var player = renderer.gameObject.AddComponent<SpriteAnimationPlayer>();
        player.startAnim = walk;
        player.fps = 12;
        var log = new List<string>();
        Relay<OnAnimationEvent>(controller, log, "event").eventName = "step";
        Relay<OnAnimationFinished>(controller, log, "finished").animationName = "walk";

        // At fps 12 a frame lasts about 0.083 s, so each 0.09 s step is expected to advance
        // exactly one frame.
        Host.Step(0.09f);
        var art = walk.frames[0].compoundSprite;
        Assert.Equal(new[] { art.sprite, art.shadowSprite, art.shadowSpriteMirrored, art.additionalSprite },
            new[] { renderer.mainRenderer.sprite, renderer.shadowRenderer.sprite, renderer.shadow2Renderer.sprite, renderer.pinRenderer.sprite });
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip == clip && s.isPlaying);
        Host.Step(0.09f);
        Assert.Same(walk.frames[1].compoundSprite.sprite, renderer.mainRenderer.sprite);
        Assert.Equal(new[] { "event" }, log);

        bool waved = false;
        controller.AddToQueue("wave", () => waved = true);
        Host.Step(0.09f);
        // Walk has ended after two frames of -8 px: -16 / 80 = -0.2 units. Its flip shows as a
        // negative x scale.
        Assert.Equal(-0.2f, renderer.transform.position.x, 4);
        Assert.True(renderer.isFlipped);
        Assert.Equal(-1, renderer.transform.localScale.x);
        Assert.Equal(new[] { "event", "finished" }, log);
        Assert.Equal("wave", controller.currentAnimName);
        Assert.Same(controller.currentFrame.compoundSprite.shadowSpriteMirrored, renderer.shadowRenderer.sprite);
        Host.Step(0.09f);
        Assert.True(waved);
    }

    [Fact]
    public void Queue_OffsetsTurnWithFlipsAtEnd_PlayImmediatelyDropsTheQueue_OneStepAFrame()
    {
        Scene(Anim("walk", -8, 2, true), Anim("jump", 40), Anim("wave"));
        var renderer = Puppet();
        var controller = (SpriteAnimationControllerQueued)renderer.controller;
        bool walked = false, waved = false;
        controller.AddToQueue("walk", () => walked = true);
        controller.AddToQueue("jump");
        // Offsets add up with the direction turned after each flip. Walk gives -16 px, and jump's
        // +40 px counts as -40 px after walk's turn: -56 / 80 = -0.7 units.
        Assert.Equal(-0.7f, controller.GetQueuedAnimWorldOffset().x, 4);

        // Two updates within one tick leave frame 0. After a 0.1 s step, one update reaches frame
        // 1, so the controller moves one step per tick, not one per call.
        controller.UpdateAnimation();
        controller.UpdateAnimation();
        Assert.Equal(0, controller.currentFrameId);
        Host.Step(0.1f);
        controller.UpdateAnimation();
        Assert.Equal(1, controller.currentFrameId);
        // PlayImmediately empties the queue, so jump never plays and walk's callback is dropped.
        controller.PlayImmediately("wave", () => waved = true);
        Assert.Equal("wave", controller.currentAnimName);
        Assert.False(controller.HasAnimationsInQueue());
        Host.Step(0.1f);
        controller.UpdateAnimation();
        Assert.True(waved);
        Assert.False(walked);
        // Walk never reached its end, so there was no flip and only its first frame moved the
        // object: -8 / 80 = -0.1 units.
        Assert.False(renderer.isFlipped);
        Assert.Equal(-0.1f, renderer.transform.position.x, 4);
    }

    [Fact]
    public void Base_AFinishCallbackChainsTheNextAnimationWhoseCallbackFiresToo_FramesWithoutArtShowNothing()
    {
        var b = Anim("b", 0, 2);
        b.frames[1].compoundSprite = null;
        Scene(Anim("a"), b);
        var go = new GameObject("Simple");
        var sprite = go.AddComponent<SpriteRenderer>();
        var controller = go.AddComponent<SpriteAnimationControllerBase>();
        go.AddComponent<SpriteAnimationRendererSimple>();
        bool chained = false;
        controller.SetAnimation("a", () => controller.SetAnimation("b", () => chained = true));
        // A has one frame, so the first update finishes it, and its callback starts b, whose frame
        // 0 already shows.
        controller.UpdateAnimation();
        Assert.Same(b.frames[0].compoundSprite.sprite, sprite.sprite);
        controller.UpdateAnimation();
        Assert.Null(sprite.sprite);
        controller.UpdateAnimation();
        Assert.True(chained);
    }

    [Fact]
    public void Puppet_ThePrefabInstanceHoldsTheAnimationUntilItFinishes()
    {
        var plug = Anim("plug", 8);
        Scene(plug, Anim("wave"));
        plug.prefab = Host.NewPrefab("PlugPuppet");
        plug.prefab.AddComponent<AnimationPrefabInstance>();
        var renderer = Puppet();
        var controller = (SpriteAnimationControllerQueued)renderer.controller;
        controller.PlayImmediately("plug");
        controller.AddToQueue("wave");
        var instance = renderer.activePrefabInstance;
        Assert.Null(renderer.mainRenderer.sprite);
        // Plug stays current through three ticks and its +8 px is not yet applied, so the prefab
        // instance decides when plug ends.
        for (int i = 0; i < 3; i++) { Host.Step(0.1f); controller.UpdateAnimation(); }
        Assert.Equal("plug", controller.currentAnimName);
        Assert.Equal(0f, renderer.transform.position.x);

        instance.Finish();
        Host.Step(0.1f);
        controller.UpdateAnimation();
        Host.Step(0.1f);
        Assert.False(instance);
        Assert.Null(renderer.activePrefabInstance);
        // Plug's offset lands only once it ends: 8 / 80 = 0.1 units.
        Assert.Equal(0.1f, renderer.transform.position.x, 4);
        Assert.Same(controller.currentFrame.compoundSprite.sprite, renderer.mainRenderer.sprite);
    }

    [Fact]
    public void Offsets_AddedInWorldUnitsFromTheStartFrame_FramesWithoutArtAddNothing()
    {
        var anim = Anim("a", 8, 3);
        anim.frames[1].offset = new Vector2(16, 4);
        anim.frames[2].compoundSprite = null;
        // From frame 0: 8 + 16 px = 0.3 units in x, and 4 px = 0.05 in y. Frame 2 has no art and
        // adds nothing. From frame 1, 16 px = 0.2 units is left.
        Assert.Equal(new Vector3(0.3f, 0.05f, 0), anim.GetAddedWorldOffsets(0));
        Assert.Equal(new Vector3(0.2f, 0.05f, 0), anim.GetAddedWorldOffsets(1));
        Assert.Equal(Vector3.zero, anim.GetAddedWorldOffsets(2));
        Assert.Throws<UnityException>(() => anim.GetAddedWorldOffsets(3));
        Assert.Equal(Vector3.zero, Anim("empty", 8, 0).GetAddedWorldOffsets());
    }

    /// <summary>
    /// The rect spans x 100..150 and y 200..260 on a 1024×768 screen. Direct kinds keep the other
    /// axis span, e.g. RightOfDirect gives x 150..1024, y 200..260. Plain kinds take the full other
    /// axis. InsideHeight keeps y 200..260 across the whole width.
    /// </summary>
    [Theory]
    [InlineData(RectExtensionType.RightOfDirect, 150, 200, 1024, 260)]
    [InlineData(RectExtensionType.LeftOfDirect, 0, 200, 100, 260)]
    [InlineData(RectExtensionType.AboveDirect, 100, 260, 150, 768)]
    [InlineData(RectExtensionType.BelowDirect, 100, 0, 150, 200)]
    [InlineData(RectExtensionType.RightOf, 150, 0, 1024, 768)]
    [InlineData(RectExtensionType.LeftOf, 0, 0, 100, 768)]
    [InlineData(RectExtensionType.Above, 0, 260, 1024, 768)]
    [InlineData(RectExtensionType.Below, 0, 0, 1024, 200)]
    [InlineData(RectExtensionType.InsideHeight, 0, 200, 1024, 260)]
    public void Rects_ExtendAScreenRectToTheScreenEdges(RectExtensionType type, float xMin, float yMin, float xMax, float yMax)
    {
        TestGame.Start();
        Assert.Equal(Rect.MinMaxRect(xMin, yMin, xMax, yMax), SpriteUtils.GetRect(type, new Rect(100, 200, 50, 60)));
    }

    [Fact]
    public void Rects_ASpriteFromAnAtlasSitsOnItsPivot()
    {
        // The sprite is cut from the right half (x 40..80) of an 80 px texture with a centred
        // pivot. Its screen rect must centre where the world origin projects.
        TestGame.Start();
        var cam = new GameObject("Camera").AddComponent<Camera>();
        var renderer = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        renderer.sprite = Sprite.Create(new Texture2D(80, 40), new Rect(40, 0, 40, 40), new Vector2(0.5f, 0.5f), 80);
        Assert.Equal(cam.WorldToScreenPoint(Vector3.zero).x, SpriteUtils.GetScreenRect(renderer, cam).center.x, 3);
    }

    /// <summary>
    /// Rects are 0.6 units square in viewport space and count as visible when they overlap 0..1 on
    /// both axes. (-0.5, -0.3) reaches (0.1, 0.3) and overlaps. (-0.7, 0.5) ends at x = -0.1,
    /// outside.
    /// </summary>
    [Theory]
    [InlineData(0.2f, 0.2f, true)]
    [InlineData(-0.5f, -0.3f, true)]
    [InlineData(0.7f, 0.7f, true)]
    [InlineData(-0.7f, 0.5f, false)]
    [InlineData(1.1f, 0.5f, false)]
    [InlineData(0.5f, -0.7f, false)]
    [InlineData(0.5f, 1.1f, false)]
    public void Rects_VisibleWhenTheyOverlapTheViewport(float x, float y, bool visible)
    {
        TestGame.Start();
        Assert.Equal(visible, SpriteUtils.IsRectVisible(new Rect(x, y, 0.6f, 0.6f)));
    }

    [Fact]
    public void FrameTicks_TwelveASecond_ManualAdvanceOnT_FastForwardEveryFrame()
    {
        TestGame.Start();
        FrameTickManager.frameLoopEnabled = true;
        FrameTickManager.manualFrameAdvance = FrameTickManager.fastForward = false;
        FrameTickManager.time = 0;
        int ticks = 0;
        System.Action count = () => ticks++;
        FrameTickManager.OnFrameTick += count;
        try
        {
            new GameObject("Ticks").AddComponent<FrameTickManager>();
            // 200 steps of 0.005 s make 1 s, giving twelve ticks and time 1.
            TestGame.Steps(200, 0.005f);
            Assert.Equal(12, ticks);
            Assert.Equal(1f, FrameTickManager.time, 4);

            FrameTickManager.manualFrameAdvance = true;
            TestGame.Steps(20, 0.005f);
            ticks = 0;
            TestGame.Steps(40, 0.005f);
            Assert.Equal(0, ticks);
            // With manual advance on, ticks come only from T: none in 40 steps, then one after a
            // press and release.
            Host.Press(KeyCode.T);
            Host.Step(0.005f);
            Host.Release(KeyCode.T);
            TestGame.Steps(40, 0.005f);
            Assert.Equal(1, ticks);

            FrameTickManager.manualFrameAdvance = false;
            FrameTickManager.fastForward = true;
            TestGame.Steps(2, 0.005f);
            ticks = 0;
            TestGame.Steps(10, 0.005f);
            Assert.Equal(10, ticks);
        }
        finally
        {
            // Both the handler and fastForward are static, so they are restored to keep them from
            // leaking into other tests.
            FrameTickManager.OnFrameTick -= count;
            FrameTickManager.fastForward = false;
        }
    }

    /// <summary>
    /// With three sprites, the 0.35 s step moves three frames on from sprite 0. Loop wraps back to
    /// index 0, while OnceAndClamp stops on index 2.
    /// </summary>
    [Theory]
    [InlineData(SimpleSpriteAnimationPlayer.Mode.Loop, 0)]
    [InlineData(SimpleSpriteAnimationPlayer.Mode.OnceAndClamp, 2)]
    public void SimplePlayer_LoopsOrClampsAtTheLastSprite(SimpleSpriteAnimationPlayer.Mode mode, int shown)
    {
        TestGame.Start();
        var sprites = new[] { Blank(), Blank(), Blank() };
        var go = new GameObject("Simple");
        var sprite = go.AddComponent<SpriteRenderer>();
        var player = go.AddComponent<SimpleSpriteAnimationPlayer>();
        player.sprites = sprites;
        player.fps = 10;
        player.mode = mode;
        Host.Step(0.11f);
        Assert.Same(sprites[0], sprite.sprite);
        Host.Step(0.35f); // three frames in one
        Assert.Same(sprites[shown], sprite.sprite);
    }
}
