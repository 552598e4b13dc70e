/*
 * Tests mouse-driven physics grabbing and the plug system: grabbing a plug, mating it with a
 * socket on release, pulling it out, the rules for which plug may mate, joint and grab break
 * forces, and laying out cable links. Scene sets up the grabbing input, sounds and a main camera
 * at z -10. NewPlug makes a physics body with a Plug, where a male plug faces back and a female
 * plug faces front. Grab, MoveGrabbed and Release move or press the mouse at a body's screen
 * position and then step two frames, so each action is seen by the input code. Plays counts the
 * sound instances of a definition that are still playing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlugTests
{
    // the Game object's grabbing and sound parts and the scene's MainCamera (orthographic size 1)
    internal static GameObject Scene()
    {
        var game = TestGame.Start();
        game.AddComponent<PhysicsTouchInput>();
        game.AddComponent<SoundInstanceManager>();
        game.AddComponent<VirtualAudioListener>();
        SoundDefinitionPlayer.isAudioEnabled = true;
        var cam = new GameObject("MainCamera");
        // The camera sits on a child so that MainCamera stays on the parent. The tag lets
        // Camera.main find it for WorldToScreenPoint.
        TestGame.Child(cam, "Camera").AddComponent<Camera>().tag = "MainCamera";
        cam.AddComponent<MainCamera>();
        // Placing the camera at z -10 puts it in front of the plugs on the z = 0 plane.
        cam.transform.position = new Vector3(0, 0, -10);
        return game;
    }

    internal static SoundDefinition Sound()
    {
        var sound = ScriptableObject.CreateInstance<SoundDefinition>();
        // A ten second clip is still playing when Plays counts it.
        sound.clips.Add(AudioClip.Create("blank", 441000, 1, 44100, false));
        return sound;
    }

    internal static int Plays(SoundDefinition sound)
    {
        // Only instances that are still playing count, so 1 means the sound was started and has
        // not ended.
        return Object.FindObjectsOfType<SoundInstance>().Count(s => s.definition == sound && s.audioSource.isPlaying);
    }

    internal static Plug NewPlug(string name, Vector2 at, Plug.PlugType type, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = at;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(.2f, .2f);
        var plug = go.AddComponent<Plug>();
        plug.type = type;
        // Mating needs opposite directions as well as opposite types, which is the "same
        // direction" case below.
        plug.direction = type == Plug.PlugType.Male ? Plug.PlugDirection.Back : Plug.PlugDirection.Front;
        return plug;
    }

    internal static void Grab(Component body)
    {
        Host.MoveMouse(Camera.main.WorldToScreenPoint(body.transform.position));
        Host.PressMouse(0);
        // Two frames let the press register and the grab attach its PhysicsGrabbedObject.
        TestGame.Steps(2);
    }

    internal static void MoveGrabbed(Component body, Vector2 to)
    {
        Host.MoveMouse(Camera.main.WorldToScreenPoint(to));
        body.transform.position = to; // where the grab's spring pulls it (the stand-in has no solver)
        TestGame.Steps(2);
    }

    internal static void Release()
    {
        Host.ReleaseMouse(0);
        TestGame.Steps(2);
    }

    [Fact]
    public void Job19_MouseGrabsAPlugBringsItToTheSocketAndReleasePlugsItIn()
    {
        Scene();
        var socket = NewPlug("Socket", new Vector2(.5f, 0), Plug.PlugType.Female);
        var plug = NewPlug("Plug", new Vector2(-.5f, 0), Plug.PlugType.Male);
        plug.grabSound = Sound(); plug.plugSound = Sound(); plug.releaseSound = Sound();
        var connection = new GameObject("Connection").AddComponent<PlugConnectionEvent>();
        connection.plug1 = plug; connection.plug2 = socket;
        int connects = 0, releasedConnected = 0;
        connection.onConnect.AddListener(() => connects++);
        connection.onReleaseConnected.AddListener(() => releasedConnected++);

        Grab(plug);
        Assert.True(PhysicsTouchInput.IsGrabbing);
        Assert.NotNull(plug.GetComponent<PhysicsGrabbedObject>());
        Assert.Equal(1, Plays(plug.grabSound));

        // Reaching the socket fires onConnect and the plug sound, but the plug is not plugged
        // until it is released.
        MoveGrabbed(plug, socket.transform.position);
        Assert.Equal(1, connects);
        Assert.Equal(1, Plays(plug.plugSound));
        Assert.Null(plug.plugged);

        Release();
        Assert.False(PhysicsTouchInput.IsGrabbing);
        Assert.Null(plug.GetComponent<PhysicsGrabbedObject>());
        Assert.Same(socket, plug.plugged);
        Assert.Same(plug, socket.plugged);
        // After release, a SliderJoint2D on the plug holds it to the socket's body.
        Assert.Same(socket.rigidbody2D, plug.GetComponent<SliderJoint2D>().connectedBody);
        Assert.Equal(1, releasedConnected);
        Assert.True(connection.connectedAndReleased);
        Assert.Equal(1, Plays(plug.releaseSound));
    }

    [Fact]
    public void AGrabbedPlugTurnedMoreThanHalfATurnAlignsWithTheSocket()
    {
        Scene();
        NewPlug("Socket", Vector2.zero, Plug.PlugType.Female);
        var plug = NewPlug("Plug", Vector2.right, Plug.PlugType.Male);
        // 370 degrees is more than half a turn from the socket's 0. While held, the plug settles
        // at 360 rather than unwinding to 0.
        plug.rigidbody2D.rotation = 370;
        Grab(plug);
        TestGame.Steps(60);
        Assert.Equal(360f, plug.rigidbody2D.rotation, 1);
    }

    [Fact]
    public void AFreeBodyInsideAKinematicTriggerMadeBeforeItIsGrabbed()
    {
        Scene();
        // A kinematic trigger at the plug's spot is made before the plug. The grab must still
        // reach the plug rather than stop at the trigger.
        var zone = new GameObject("Zone").AddComponent<BoxCollider2D>();
        zone.isTrigger = true;
        zone.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        var plug = NewPlug("Plug", Vector2.zero, Plug.PlugType.Male);
        Grab(plug);
        Assert.NotNull(plug.GetComponent<PhysicsGrabbedObject>());
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void PullingAPlugOutOfItsSocketUnplugsItUnlessEitherIsLocked(bool plugLocked, bool socketLocked)
    {
        Scene();
        var connection = new GameObject("Connection").AddComponent<PlugConnectionEvent>();
        var plug = connection.plug1 = NewPlug("Plug", Vector2.zero, Plug.PlugType.Male); // first under the mouse
        var socket = connection.plug2 = NewPlug("Socket", Vector2.zero, Plug.PlugType.Female);
        plug.lockPlugged = plugLocked; socket.lockPlugged = socketLocked;
        int disconnects = 0;
        connection.onReleaseDisconnected.AddListener(() => disconnects++);
        TestGame.Steps(1);
        Assert.Same(socket, plug.plugged); // placed in it, plugged at Start

        Grab(plug);
        // Pulling 0.6 units away and letting go unplugs the plug and fires one disconnect, unless
        // either side is locked.
        MoveGrabbed(plug, new Vector2(.6f, 0));
        Release();
        bool locked = plugLocked || socketLocked;
        Assert.Equal(locked, plug.plugged == socket);
        Assert.Equal(locked ? 0 : 1, disconnects);
    }

    [Theory]
    [InlineData("fits", true)]
    [InlineData("inactive", false)]
    [InlineData("same object", false)]
    [InlineData("plugged elsewhere", false)]
    [InlineData("same type", false)]
    [InlineData("same direction", false)]
    [InlineData("kinematic", false)]
    [InlineData("kinematic shown", true)]
    public void APlugOnlyMatesAFreeActiveOppositePlugOnAnotherObject(string other, bool fits)
    {
        TestGame.Start();
        var plug = NewPlug("Plug", Vector2.zero, Plug.PlugType.Male);
        // In the "same object" case, a second Plug is added to the plug's own object. The type and
        // direction are then reset so that each case differs from "fits" in one property only.
        var socket = other == "same object" ? plug.gameObject.AddComponent<Plug>() : NewPlug("Socket", new Vector2(1, 0), Plug.PlugType.Female);
        socket.type = Plug.PlugType.Female;
        socket.direction = Plug.PlugDirection.Front;
        if (other == "inactive") socket.gameObject.SetActive(false);
        // The socket is taken by another male plug before the test plug looks for a mate.
        if (other == "plugged elsewhere") socket.PlugIn(NewPlug("Other", new Vector2(2, 0), Plug.PlugType.Male));
        if (other == "same type") socket.type = Plug.PlugType.Male;
        if (other == "same direction") socket.direction = Plug.PlugDirection.Back;
        if (other.StartsWith("kinematic")) socket.rigidbody2D.isKinematic = true;
        if (other == "kinematic shown") socket.hideIfKinematic = false;

        TestGame.Steps(1);
        // After one frame the socket is the closest mate only when it fits. A kinematic socket
        // counts only once hideIfKinematic is cleared.
        Assert.Equal(fits, plug.closestPluggable == socket);
    }

    [Fact]
    public void AJointPulledOverItsBreakForceForMinForceTimeBreaksOnce()
    {
        TestGame.Start();
        var hand = new GameObject("Hand");
        var joint = hand.AddComponent<SpringJoint2D>();
        // With no connected body and auto configure off, the anchor is a fixed world point that
        // the joint pulls toward.
        joint.autoConfigureConnectedAnchor = false;
        var breaker = hand.AddComponent<JointBreakEvent>();
        breaker.breakForce = 100;
        breaker.minForceTime = .09f;
        int breaks = 0;
        breaker.onBreak.AddListener(() => breaks++);

        joint.connectedAnchor = new Vector2(1, 0); // a world point a unit away: 3600 at 60 frames a second
        TestGame.Steps(5);
        joint.connectedAnchor = Vector2.zero;
        // One frame without force resets the timer. Five frames make only 5/60 ≈ 0.083 s, which is
        // short of 0.09 s.
        TestGame.Steps(1);
        joint.connectedAnchor = new Vector2(1, 0);
        TestGame.Steps(5);
        Assert.Equal(0, breaks);
        // The sixth frame in a row makes 6/60 = 0.1 s above the force, so the joint breaks. Later
        // frames do not fire onBreak again.
        TestGame.Steps(1);
        Assert.Equal(1, breaks);
        TestGame.Steps(5);
        Assert.Equal(1, breaks);
    }

    [Fact]
    public void AGrabPulledHarderThanItsSettingsAllowLetsGo()
    {
        Scene();
        var plug = NewPlug("Plug", Vector2.zero, Plug.PlugType.Male);
        // Allows only 1000 of pull. Moving the mouse half a unit while the body stays behind
        // exceeds it, so the grab lets go and clears the body's constraints.
        plug.gameObject.AddComponent<PhysicsGrabSettings>().breakForce = 1000;
        Grab(plug);
        Assert.True(PhysicsTouchInput.IsGrabbing);

        Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector2(.5f, 0))); // the plug stays behind
        TestGame.Steps(2);
        Assert.False(PhysicsTouchInput.IsGrabbing);
        Assert.Null(plug.GetComponent<PhysicsGrabbedObject>());
        Assert.Equal(RigidbodyConstraints2D.None, plug.rigidbody2D.constraints);
    }

    [Fact]
    public void ACableLaysItsLinksAlongItsSplineAndJoinsThemEndToEnd()
    {
        TestGame.Start();
        SoundDefinitionPlayer.isAudioEnabled = false;
        // Each link between the start and end items is instantiated from this prefab with a hinge,
        // a collider and a CableItem.
        var link = Host.NewPrefab("Link");
        link.AddComponent<HingeJoint2D>();
        link.AddComponent<BoxCollider2D>();
        link.AddComponent<CableItem>();
        var go = new GameObject("Cable");
        go.SetActive(false);
        go.transform.position = new Vector3(1, 2, 0);
        var spline = go.AddComponent<BezierSplineComponent>().Spline;
        // The spline runs from local (0,0) to (3,0). With the object at (1,2), it spans world x 1
        // to 4 at y 2.
        spline.AppendPoint(Vector3.zero, BaseSpline.SplinePointType.Corner, Vector3.zero, Vector3.right);
        spline.AppendPoint(new Vector3(3, 0, 0), BaseSpline.SplinePointType.Corner, Vector3.left, Vector3.zero);
        var cable = go.AddComponent<Cable>();
        cable.itemLength = .4f;
        cable.noiseAmplitude = .5f;
        cable.inbetweenItemPrefab = link;
        cable.startItem = new GameObject("Start", typeof(Rigidbody2D));
        cable.endItem = new GameObject("End", typeof(Rigidbody2D));
        cable.startItem.transform.position = new Vector3(1, 2, 0);
        cable.endItem.transform.position = new Vector3(4, 2, 0);
        cable.dragSound = Sound(); cable.moveAirSound = Sound(); cable.tensionSound = Sound();
        go.SetActive(true);
        TestGame.Steps(1);

        var items = cable.cableItems;
        Assert.Equal(7, items.Count); // 3 / .4 links, spaced 3 / 7
        for (int i = 0; i < items.Count; i++)
        {
            // Link i sits at x = 1 + (i+1)·3/7. For example, link 0 is at about 1.43 and link 6 at
            // 4.
            Assert.Equal(1 + (i + 1) * 3f / 7, items[i].transform.position.x, 3);
            Assert.Equal(2, items[i].transform.position.y, 3);
            if (i > 0) Assert.Same(items[i - 1].rb2d, items[i].hingeJoint2D.connectedBody);
            // Each link hinges to the one before it. Only the first and last links carry a
            // RotationFix.
            Assert.Equal(i == 0 || i == items.Count - 1, (bool)items[i].GetComponent<RotationFix>());
        }
        // The first link has no hinge of its own. The start item's hinge holds it, and the end
        // item's hinge holds the last link.
        Assert.Null(items[0].GetComponent<HingeJoint2D>());
        Assert.Same(items[0].rb2d, cable.startItem.GetComponent<HingeJoint2D>().connectedBody);
        Assert.Same(items[6].rb2d, cable.endItem.GetComponent<HingeJoint2D>().connectedBody);
        Assert.Contains(spline.m_points.GetRange(1, spline.m_points.Count - 2), p => Mathf.Abs(p.m_point.y) > .01f); // the noise moves the line off its items
    }
}
