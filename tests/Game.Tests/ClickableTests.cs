/*
 * Checks Clickable buttons under mouse input: the down, toggle, press and release events and their
 * order, the sprites ClickableSpriteRenderer shows, and the two sounds. It also checks that a
 * button on a plug answers only while the plug is in a socket. Button gives an object a 0.2-unit
 * square collider as its area. Click presses at a world point, stepping a frame after the press
 * and, if asked, after the release.
 */
using UnityEngine;
using Xunit;

public class ClickableTests
{
    internal static Clickable Button(string name, Vector2 at, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = at;
        var click = go.AddComponent<Clickable>();
        var area = go.AddComponent<BoxCollider2D>();
        area.size = new Vector2(.2f, .2f);
        click.interactionArea = area;
        click.downSound = PlugTests.Sound();
        click.upSound = PlugTests.Sound();
        return click;
    }

    static Sprite Blank()
    {
        return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100);
    }

    static void Click(Vector2 world, bool release = true)
    {
        Host.MoveMouse(Camera.main.WorldToScreenPoint(world));
        Host.PressMouse(0);
        TestGame.Steps(1);
        if (release) { Host.ReleaseMouse(0); TestGame.Steps(1); }
    }

    [Fact]
    public void Job20_ClickingAToggleButtonGoesDownAndTogglesItWithSpritesAndSounds()
    {
        PlugTests.Scene();
        var click = Button("Button", new Vector2(.5f, .5f));
        // Inactive during setup, so the sprite renderer starts only once source and sprites are
        // set.
        click.gameObject.SetActive(false);
        click.isToggleSwitch = true;
        var sprites = click.gameObject.AddComponent<ClickableSpriteRenderer>();
        sprites.source = click;
        sprites.spriteRenderer = click.gameObject.AddComponent<SpriteRenderer>();
        var up = sprites.spriteRenderer.sprite = Blank(); // the up sprite is the renderer's own
        sprites.downSprite = Blank(); sprites.toggleOnSprite = Blank();
        click.gameObject.SetActive(true);
        string log = "";
        click.onDown.AddListener(() => log += "down ");
        click.onRelease.AddListener(() => log += "release ");
        click.onPress.AddListener(() => log += "press ");
        click.onToggle.AddListener(() => log += "toggle ");

        Click(click.transform.position, false);
        Assert.True(click.isDown);
        Assert.True(click.IsMouseOver());
        Assert.Same(sprites.downSprite, sprites.spriteRenderer.sprite);
        Assert.Equal(1, PlugTests.Plays(click.downSound));

        Host.ReleaseMouse(0);
        TestGame.Steps(1);
        Assert.False(click.isDown);
        Assert.True(click.toggleOn);
        // On release, a toggle button fires toggle before press and release, and shows the
        // toggle-on sprite.
        Assert.Equal("down toggle press release ", log);
        Assert.Same(sprites.toggleOnSprite, sprites.spriteRenderer.sprite);
        Assert.Equal(1, PlugTests.Plays(click.upSound));

        // A second full click toggles it off and restores the up sprite.
        Click(click.transform.position);
        Assert.False(click.toggleOn);
        Assert.Same(up, sprites.spriteRenderer.sprite);

        var atOrigin = Button("Origin", Vector2.zero);
        // A press away from every button leaves the one at the origin up.
        Click(new Vector2(2, 2), false); // on nothing
        Assert.False(atOrigin.isDown);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AButtonOnAPlugOnlyWorksWhileThePlugIsIn(bool pluggedIn)
    {
        PlugTests.Scene();
        var knob = PlugTests.NewPlug("Knob", new Vector2(.5f, 0), Plug.PlugType.Male);
        // Only when the plug is in does the socket sit under the knob, and only then is a press
        // counted.
        PlugTests.NewPlug("Socket", pluggedIn ? new Vector2(.5f, 0) : new Vector2(-.5f, 0), Plug.PlugType.Female);
        var click = knob.gameObject.AddComponent<Clickable>();
        click.interactionArea = knob.GetComponent<Collider2D>();
        click.downSound = PlugTests.Sound(); click.upSound = PlugTests.Sound();
        int presses = 0;
        click.onPress.AddListener(() => presses++);

        Click(knob.transform.position);
        Assert.Equal(pluggedIn ? 1 : 0, presses);
    }
}
