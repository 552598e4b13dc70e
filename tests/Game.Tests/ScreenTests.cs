/*
 * Exercises the screen and camera components in play. A scene built on load wires MainCamera, the
 * aspect constrainer, the background and feedback cameras and the auto-scaled GUI under
 * ScreenManager. The first test then checks inversion and following, and how everything rescales
 * when Host's screen size and dpi change. A theory pins the letterbox rect that ConstrainAspect
 * computes for several resolutions, and a last test checks which cursor texture CursorManager
 * picks over UI and under inversion.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void Job23_TheCameraFollowsInvertsAndFitsTheScreen()
    {
        TestGame.Start().AddComponent<ScreenManager>();
        // These locals are filled inside the scene builder, which Host runs only when "scene"
        // loads, so they stay null until the two steps after LoadSceneAsync.
        MainCamera main = null;
        Camera background = null;
        Canvas canvas = null;
        Camera feedback = null;
        Transform panel = null;
        Transform target = null, other = null;
        Host.RegisterScene("scene", () =>
        {
            new GameObject("GameScene").AddComponent<GameScene>();
            var root = new GameObject("MainCamera");
            var cam = TestGame.Child(root, "Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<ConstrainAspect>();
            main = root.AddComponent<MainCamera>();
            background = new GameObject("Background").AddComponent<Camera>();
            background.gameObject.AddComponent<BackgroundCamera>();
            canvas = new GameObject("GUI").AddComponent<Canvas>();
            canvas.gameObject.AddComponent<AutoCanvasScale>();
            panel = TestGame.Child(canvas.gameObject, "Panel").AddComponent<RectTransform>();
            panel.gameObject.AddComponent<AutoRectScale>();
            feedback = new GameObject("Feedback").AddComponent<Camera>();
            feedback.gameObject.AddComponent<FeedbackCam>();
            target = new GameObject("Character").transform;
            other = new GameObject("Other").transform;
        });
        // An empty scene whose later additive load is what is expected to clear inversion and the
        // follow target.
        Host.RegisterScene("next", () => { });
        SceneManager.LoadSceneAsync("scene", LoadSceneMode.Additive);
        TestGame.Steps(2);

        Assert.Same(main, GameScene.mainCamera);
        // At the starting screen the expected values are the plain ones: camera size 1, no
        // letterbox so the background camera stays off, and canvas scale 1.2.
        Assert.Equal(1f, main.cam.orthographicSize, 4);
        Assert.False(background.enabled);
        Assert.Equal(1.2f, canvas.scaleFactor, 4);
        Assert.Equal(Vector3.one, panel.localScale);
        // The expected size is screen height over dpi over 6; with 768 px at 96 dpi that is 8 / 6,
        // about 1.333.
        Assert.Equal(768 / 96f / 6, feedback.orthographicSize, 4);

        bool inverted = false;
        // OnInverted reports the new state; Invert must raise it with true, set the _Invert shader
        // global to 1 and turn the camera background black.
        main.OnInverted += value => inverted = value;
        main.Invert();
        Assert.True(inverted);
        Assert.Equal(1f, Shader.GetGlobalFloat("_Invert"));
        Assert.Equal(Color.black, main.cam.backgroundColor);

        // The target moves after SetFollowTarget, and one step later the camera is already at (4,
        // 1), so plain following snaps each frame rather than easing.
        target.position = new Vector3(3, 2, 0);
        main.SetFollowTarget(target);
        target.position = new Vector3(4, 1, 0);
        Host.Step();
        Assert.Equal(new Vector2(4, 1), (Vector2)main.transform.position);
        other.position = new Vector3(8, 1, 0);
        // Smooth following eases: after 30 frames (0.5 s at 1/60 s) the camera is only part of the
        // way from 4 to 8, and after 70 frames in all it has arrived.
        main.SetFollowTargetSmooth(other);
        TestGame.Steps(30);
        Assert.InRange(main.transform.position.x, 4.5f, 7.5f);
        TestGame.Steps(40);
        Assert.Equal(8f, main.transform.position.x, 4);

        // At 2048 px and 300 dpi the camera size is divided by smallScreenScale and the view is
        // letterboxed, so the background camera is enabled. The canvas and panel shrink, and the
        // feedback size becomes 768 / 300 / 6, about 0.427.
        Host.screenWidth = 2048;
        Host.screenDpi = 300;
        TestGame.Steps(2);
        Assert.Equal(1f / ScreenManager.smallScreenScale, main.cam.orthographicSize, 4);
        Assert.True(main.constrainer.isConstrained);
        Assert.True(background.enabled);
        Assert.Equal(ScreenManager.smallScreenScale, canvas.scaleFactor, 4);
        Assert.Equal(Vector3.one * 0.8f, panel.localScale);
        Assert.Equal(768 / 300f / 6, feedback.orthographicSize, 4);

        // Loading another scene, even additively, is expected to undo inversion, reset the shader
        // global to 0 and drop the follow target.
        SceneManager.LoadSceneAsync("next", LoadSceneMode.Additive);
        Host.Step();
        Assert.False(main.isInverted);
        Assert.Equal(0f, Shader.GetGlobalFloat("_Invert"));
        Assert.Null(main.followTarget);
    }

    /// <summary>
    /// Rows are width, height, dpi, then the expected rect. 2560x1080 is wider than 16:9, so the
    /// width is 1920 / 2560 = 0.75, centred at x = 0.125. 1280x1024 is narrower than 4:3, so the
    /// height is 960 / 1024 = 0.9375 at y = 0.03125. At 300 dpi even 1024x768 gets bars, 43 px at
    /// top and bottom.
    /// </summary>
    [Theory]
    [InlineData(1024, 768, 96, 0, 0, 1, 1)]
    [InlineData(1920, 1080, 96, 0, 0, 1, 1)]
    [InlineData(2560, 1080, 96, 0.125, 0, 0.75, 1)]
    [InlineData(1280, 1024, 96, 0, 0.03125, 1, 0.9375)]
    [InlineData(1024, 768, 300, 0, 43 / 768.0, 1, 0.8889)]
    public void ConstrainAspect_LetterboxesOutside4to3And16to9(int width, int height, float dpi, double x, double y, double w, double h)
    {
        TestGame.Start();
        Host.screenWidth = width;
        Host.screenHeight = height;
        Host.screenDpi = dpi;
        var constrain = new GameObject("Camera").AddComponent<ConstrainAspect>();
        Host.Step();

        var rect = constrain.camera.rect;
        Assert.Equal(x, rect.x, 3);
        Assert.Equal(y, rect.y, 3);
        Assert.Equal(w, rect.width, 3);
        Assert.Equal(h, rect.height, 3);
        // isConstrained must be true exactly when either side of the rect is below 1.
        Assert.Equal(w < 1 || h < 1, constrain.isConstrained);
    }

    [Fact]
    public void CursorManager_PointsOverInteractableUiAndFollowsInversion()
    {
        var game = TestGame.Start();
        // Clears the static camera so CursorManager sees no inversion until one is assigned below.
        GameScene.mainCamera = null;
        game.AddComponent<EventSystem>();
        var cursors = game.AddComponent<CursorManager>();
        cursors.cursorPoint = new Texture2D(1, 1);
        cursors.cursorDefault = new Texture2D(1, 1);
        cursors.cursorPointInvert = new Texture2D(1, 1);
        // The button's RectTransform is anchored to the lower-left quarter, where the mouse is
        // then placed at (100, 100).
        var button = new GameObject("Button");
        var rect = button.AddComponent<RectTransform>();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = new Vector2(0.5f, 0.5f);
        var selectable = button.AddComponent<Button>();

        Host.MoveMouse(new Vector2(100, 100));
        Host.Step();
        Assert.Same(cursors.cursorPoint, Host.cursorTexture);
        // A selectable that is not interactable no longer counts, so the default cursor returns.
        selectable.interactable = false;
        Host.Step();
        Assert.Same(cursors.cursorDefault, Host.cursorTexture);

        var cam = new GameObject("MainCamera");
        TestGame.Child(cam, "Camera").AddComponent<Camera>();
        // Assigning an inverted main camera switches the pointer over interactable UI to its
        // inverted texture.
        GameScene.mainCamera = cam.AddComponent<MainCamera>();
        GameScene.mainCamera.isInverted = true;
        selectable.interactable = true;
        Host.Step();
        Assert.Same(cursors.cursorPointInvert, Host.cursorTexture);
    }
}
