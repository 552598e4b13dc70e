/*
 * Checks the input layer behind Game.input against a screen rect spanning (400, 300) to (500,
 * 400). Mouse and touches become touch references that raise start, update and end events and
 * answer down, held, up, click and swipe queries. Further cases cover the swipe rules and
 * ReleaseAllInput.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputTests
{
    static readonly Rect button = new Rect(400, 300, 100, 100);

    [Fact]
    public void Job24_MouseAndTouchesBecomeTouchReferences()
    {
        TestGame.Start();
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var input = Game.input;
        var log = new List<string>();
        input.OnStartTouch += t => log.Add("start " + t.fingerId);
        input.OnUpdateTouch += t => log.Add("update " + t.fingerId);
        input.OnEndTouch += t => log.Add("end " + t.fingerId);

        // The mouse reports as finger -1, and its 20, 10 px move since the press is kept as the
        // overall delta.
        Host.MoveMouse(new Vector2(410, 310));
        Host.PressMouse(0);
        Host.Step();
        Assert.True(input.ContainsTouchDown(button));
        Assert.True(PointerManager.IsPointing(Input.mousePosition));
        Host.MoveMouse(new Vector2(430, 320));
        Host.Step();
        // Down holds only in the frame the press starts; afterwards the rect only contains the
        // touch.
        Assert.False(input.ContainsTouchDown(button));
        Assert.True(input.ContainsTouch(button));
        Assert.Equal(new Vector2(20, 10), input.GetTouchReference(-1).overallDeltaPosition);
        Host.ReleaseMouse(0);
        Host.Step();
        Assert.True(input.ContainsClick(button));
        Assert.Equal(0, input.touchCount);

        Host.Touch(4, new Vector2(700, 100), TouchPhase.Began);
        Host.Step();
        Host.Touch(4, new Vector2(450, 350), TouchPhase.Moved);
        Host.Step();
        // Began outside and ended inside, this touch counts as touch-up but never as a click, and
        // two steps after it ends its reference is gone.
        Assert.False(input.ContainsTouchUp(button));
        Assert.False(input.ContainsClick(button));
        Host.Touch(4, new Vector2(450, 350), TouchPhase.Ended);
        TestGame.Steps(2);
        Assert.True(input.ContainsTouchUp(button));
        Assert.False(input.ContainsClick(button));
        Assert.Null(input.GetTouchReference(4));
        Assert.Equal(new[] { "start -1", "update -1", "update -1", "end -1", "start 4", "update 4", "update 4", "end 4" }, log);
    }

    /// <summary>
    /// In Out mode, going right from inside to outside within a frame is a swipe. It fails when
    /// reversed, when it takes 2 s, when it stays inside, or when it starts outside. OutOrOver also
    /// accepts passing over the rect, but not a path at y 200..250, below it.
    /// </summary>
    [Theory]
    [InlineData(450, 350, 700, 350, 1 / 60f, 1, SwipeMode.Out, true)]
    [InlineData(450, 350, 700, 350, 1 / 60f, -1, SwipeMode.Out, false)]
    [InlineData(450, 350, 700, 350, 2f, 1, SwipeMode.Out, false)]
    [InlineData(420, 350, 480, 350, 1 / 60f, 1, SwipeMode.Out, false)]
    [InlineData(300, 350, 700, 350, 1 / 60f, 1, SwipeMode.Out, false)]
    [InlineData(300, 350, 700, 350, 1 / 60f, 1, SwipeMode.OutOrOver, true)]
    [InlineData(300, 200, 700, 250, 1 / 60f, 1, SwipeMode.OutOrOver, false)]
    public void CheckSwipe_NeedsCrossingSpeedAndDirection(float x0, float y0, float x1, float y1, float seconds, float dirX, SwipeMode mode, bool swiped)
    {
        TestGame.Start();
        var cam = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        cam.orthographicSize = 1;
        Host.Touch(0, new Vector2(x0, y0), TouchPhase.Began);
        Host.Step();
        Host.Touch(0, new Vector2(x1, y1), TouchPhase.Moved);
        Host.Step(seconds);

        Assert.Equal(swiped, Game.input.CheckSwipe(new Vector3(dirX, 0), button, mode));
        // A swipe is reported once; the repeated check is false.
        Assert.False(Game.input.CheckSwipe(new Vector3(dirX, 0), button, mode));
    }

    [Fact]
    public void ReleaseAllInput_IgnoresHeldAndJustEndedTouchesButNotNewOnes()
    {
        TestGame.Start();
        var input = Game.input;
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        Host.Touch(0, new Vector2(450, 350), TouchPhase.Began);
        Host.Touch(1, new Vector2(420, 320), TouchPhase.Began);
        Host.Step();
        Host.Touch(1, new Vector2(420, 320), TouchPhase.Ended);
        TestGame.Steps(2);
        Assert.True(input.ContainsClick(button));

        // Afterwards the held touch neither swipes, nor ends as touch-up, nor clicks.
        input.ReleaseAllInput();
        Assert.False(input.ContainsClick(button));
        Assert.False(input.ContainsTouch(button));
        Host.Touch(0, new Vector2(900, 350), TouchPhase.Moved);
        Host.Step();
        Assert.False(input.CheckSwipe(Vector3.right, button));
        Assert.False(input.ContainsTouchUp(new Rect(0, 0, 1024, 768)));
        Host.Touch(0, new Vector2(900, 350), TouchPhase.Ended);
        TestGame.Steps(2);
        Assert.False(input.ContainsClick(new Rect(0, 0, 1024, 768)));

        Host.Touch(2, new Vector2(450, 350), TouchPhase.Began);
        Host.Step();
        Assert.True(input.ContainsTouchDown(button));
        // A touch begun while input is disabled stays ignored after re-enabling, while the earlier
        // touch is unaffected.
        input.inputEnabled = false;
        Host.Touch(3, new Vector2(450, 350), TouchPhase.Began);
        Host.Step();
        input.inputEnabled = true;
        Assert.True(input.GetTouchReference(3).ignoreInput);
        Assert.False(input.GetTouchReference(2).ignoreInput);
    }
}
