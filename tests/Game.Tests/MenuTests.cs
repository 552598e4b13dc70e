/*
 * Tests the menu flow of the game's state machine from pausing through level buttons, the debug
 * menu, exhibition mode, confirm dialogs, URL and rate buttons, pages, credits, the title screen
 * and timed scene ends. The static imports supply the helpers Setup, Child, Key, Steps, StepUntil,
 * Sub and Current. Most tests build the game with Setup, step until a GUI state is reached, and
 * then drive keys, mouse or touches through Host. Paused and Dialog are shared helpers for
 * reaching the levels screen and for giving a ConfirmDialog text components to write into.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;
using static StoryTests;

public class MenuTests
{
    /// <summary>
    /// Sets the level progress before play starts, waits for GUIPlay, then presses Escape. As Job03
    /// shows, this leaves the machine in GUILevels.
    /// </summary>
    static ObjectFSM Paused(int progress = 0)
    {
        var fsm = Setup();
        Progress.levelProgress = progress;
        StepUntil(() => fsm.currentState is GUIPlay);
        Key(KeyCode.Escape);
        return fsm;
    }

    static ConfirmDialog Dialog(ConfirmDialog dialog)
    {
        // Adds a Text and a LocalizedText on a new child, so the dialog's main and small texts
        // have components to show.
        Func<string, LocalizedText> text = name => Child(dialog.gameObject, name).AddComponent<Text>().gameObject.AddComponent<LocalizedText>();
        (dialog.mainText, dialog.smallText) = (text("Main"), text("Small"));
        return dialog;
    }

    static Sprite NewSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100);

    [Fact]
    public void Job03_EscapePausesToLevelsAndResumesPlay()
    {
        var fsm = Setup();
        var music = MusicPlayer.instance;
        // 441000 samples at 44100 Hz give a ten second clip, which keeps the music playing while
        // the pause checks run.
        music.audio.clip = AudioClip.Create("music", 441000, 1, 44100, false);
        music.Play();
        StepUntil(() => fsm.currentState is GUIPlay);
        var pauseButton = fsm.FindState<GUIPlay>().pauseButton;
        Assert.True(pauseButton.activeSelf);
        GameScene.mainCamera.isInverted = true;
        Key(KeyCode.Escape);
        // A snapshot of everything that pausing switches: state, frame loop, input, time scale,
        // atmosphere override and music. A pause followed by a resume must restore every entry.
        Func<object[]> seen = () => new object[] { fsm.currentState.GetType(), FrameTickManager.frameLoopEnabled,
            Game.input.inputEnabled, Time.timeScale, GameScene.atmoManager.overrideAtmo, music.isPlaying };
        // With the camera inverted, pausing sets the atmosphere override to Upside.
        Assert.Equal(new object[] { typeof(GUILevels), false, false, 0f, AtmoType.Upside, false }, seen());
        Key(KeyCode.Escape);
        Assert.Equal(new object[] { typeof(GUIPlay), true, true, 1f, AtmoType.None, true }, seen());
        // The pause button is hidden for the first sub scene and input is turned off before a
        // pause-and-resume cycle. After the cycle the button stays hidden, and input stays off as
        // it was found.
        Sub(0).showPauseButton = false;
        Game.input.inputEnabled = false;
        Key(KeyCode.Escape);
        Key(KeyCode.Escape);
        Assert.False(pauseButton.activeSelf);
        Assert.False(Game.input.inputEnabled);
    }

    [Fact]
    public void Job04_LevelButtonsFollowProgressAndResumeOrLoadALevel()
    {
        // With progress 2, the first two buttons are solved, the third is the current level and
        // the rest are locked, as the loop below checks.
        var fsm = Paused(2);
        var prefab = Host.NewPrefab("LevelButton");
        prefab.AddComponent<Button>();
        var lb = prefab.AddComponent<LevelButton>();
        lb.frame = prefab.AddComponent<Image>();
        lb.image = Child(prefab, "Image").AddComponent<Image>();
        Child(prefab, "Text").AddComponent<Text>();
        Sprite solved = lb.solvedImage = NewSprite(), unlocked = lb.unlockedFrame = NewSprite(), locked = lb.lockedFrame = NewSprite();
        var list = Child(fsm.currentState.gameObject, "List");
        list.AddComponent<CreateButtonForLevels>().buttonPrefab = prefab;
        // Steps 14 frames and records each button's frame scale per frame. The first two frames
        // are skipped while the buttons are built. Only the button at the progress index ever dips
        // below scale 1.
        var scales = Enumerable.Range(0, 14).Select(_ => { Host.Step(); return list.GetComponentsInChildren<LevelButton>().Select(b => b.frame.transform.localScale.x).ToArray(); }).ToArray();
        var buttons = list.GetComponentsInChildren<LevelButton>();
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
        for (int i = 0; i < 6; i++)
        {
            var b = buttons[i];
            Assert.Same(i < 2 ? solved : null, b.image.overrideSprite);
            Assert.Equal(i <= 2, b.image.enabled);
            Assert.Equal(i <= 2, b.GetComponent<Button>().interactable);
            Assert.Same(i <= 2 ? unlocked : locked, b.frame.sprite);
            Assert.Equal(i == 2, scales.Skip(2).Any(s => s[i] < 1f));
        }
        var scene = GameScene.instance;
        // Pressing the current level's button only resumes play. Pressing button 1 after pausing
        // again loads another level.
        buttons[2].OnButtonPress();
        Assert.IsType<GUIPlay>(fsm.currentState);
        Key(KeyCode.Escape);
        buttons[1].OnButtonPress();
        StepUntil(() => fsm.currentState is GUIPlay);
        // Unity's bool conversion is false for a destroyed object, so this shows the old GameScene
        // was replaced.
        Assert.False(scene);
        Assert.Same(Sub(1), Current);
    }

    [Fact]
    public void LevelButton_WithLeftShiftReloadsTheLastEnteredLevel()
    {
        var fsm = Paused();
        var button = new GameObject("Level").AddComponent<LevelButton>();
        // With left shift held, any level button goes to GUIStartGame to reload scene 0, which is
        // the last level entered at progress 0.
        Host.Press(KeyCode.LeftShift);
        button.OnButtonPress();
        Assert.IsType<GUIStartGame>(fsm.currentState);
        Assert.Equal(0, GUIStartGame.sceneIdToLoad);
    }

    [Fact]
    public void Job06_DebugMenuSetsProgressAndExhibitionMode()
    {
        var fsm = Setup();
        // With the game finished, the test waits for GUILevels instead of GUIPlay.
        Progress.finished = true;
        Progress.levelProgress = 1;
        StepUntil(() => fsm.currentState is GUILevels);
        var levels = (GUILevels)fsm.currentState;
        var menu = levels.debugMenu.AddComponent<DebugMenu>();
        menu.progressGroup = Child(levels.debugMenu, "Progress").AddComponent<ToggleGroup>();
        menu.exhibitionModeGroup = Child(levels.debugMenu, "Exhibition").AddComponent<ToggleGroup>();
        // Adds a toggle to a group and forwards its value changes with the toggle itself. The
        // toggle names "0", "1", "4", "True" and "False" are the values the assertions expect the
        // menu to apply.
        Toggle Add(ToggleGroup group, string name, Action<Toggle> handler)
        {
            var toggle = Child(group.gameObject, name).AddComponent<Toggle>();
            toggle.group = group;
            toggle.onValueChanged.AddListener(on => handler(toggle));
            return toggle;
        }
        var progress = new[] { "0", "1", "4" }.Select(n => Add(menu.progressGroup, n, menu.OnProgressToggle)).ToArray();
        var modes = new[] { "True", "False" }.Select(n => Add(menu.exhibitionModeGroup, n, menu.OnExhibitionModeToggle)).ToArray();
        // Right shift with D opens the debug menu. Its toggles start at the current state, which
        // is progress 1 with exhibition mode off.
        Host.Press(KeyCode.RightShift);
        Key(KeyCode.D);
        Assert.True(levels.debugMenu.activeSelf);
        Assert.True(progress[1].isOn && modes[1].isOn);
        progress[2].isOn = true;
        modes[0].isOn = true;
        Assert.Equal(4, Progress.levelProgress);
        Assert.True(ExhibitionMode.modeEnabled);
        // Exhibition mode is saved as the int 1.
        Assert.Equal(1, PlayerPrefs.GetInt("exhibitionModeEnabled"));
        // Escape closes the debug menu without leaving GUILevels.
        Key(KeyCode.Escape);
        Assert.False(levels.debugMenu.activeSelf);
        Assert.Same(levels, fsm.currentState);
    }

    [Fact]
    public void DebugMenu_FiveTouchesHeldTwoSecondsToggleIt()
    {
        var fsm = Setup();
        Progress.finished = true;
        StepUntil(() => fsm.currentState is GUILevels);
        var menu = fsm.FindState<GUILevels>().debugMenu;
        // Each step lasts 0.5 s of real time. After four steps (2 s) with five touches down the
        // menu is still hidden, and after seven steps (3.5 s) it is shown.
        SetRealDeltaTime(0.5f);
        for (int f = 0; f < 5; f++) Host.Touch(f, Vector2.zero, TouchPhase.Began);
        Steps(4);
        Assert.False(menu.activeSelf);
        Steps(3);
        Assert.True(menu.activeSelf);
    }

    [Fact]
    public void Job07_ExhibitionModeRestartsAtSceneZeroAfterInputAndIdleTime()
    {
        var fsm = Setup();
        Progress.levelProgress = 2;
        // Each step lasts 1 s with a reset time of 5 s. Ten idle steps with no input keep level 2.
        // After a mouse move, six steps stay in GUIPlay and the seventh restarts through
        // GUIStartGame at sub scene 0.
        Game.input.gameObject.AddComponent<ExhibitionMode>().resetTime = 5f;
        ExhibitionMode.modeEnabled = true;
        SetRealDeltaTime(1f);
        StepUntil(() => fsm.currentState is GUIPlay);
        Steps(10);
        Assert.Same(Sub(2), Current);
        Host.MoveMouse(new Vector2(5, 5));
        Steps(6);
        Assert.IsType<GUIPlay>(fsm.currentState);
        Host.Step();
        Assert.IsType<GUIStartGame>(fsm.currentState);
        StepUntil(() => fsm.currentState is GUIPlay);
        Assert.Same(Sub(0), Current);
    }

    [Fact]
    public void Job09_QuitAsksFirstEscapeCancelsReturnQuits()
    {
        var fsm = Paused();
        Localization.currentLanguage = "En";
        var quit = Child(fsm.currentState.gameObject, "Quit").AddComponent<QuitButton>();
        // Reuses the confirm dialog of GUILevels, given text children.
        var dialog = quit.confirmDialog = Dialog(fsm.FindState<GUILevels>().confirmDialog);
        quit.Quit();
        Assert.True(dialog.isDialogActive);
        Assert.Equal("Do you really want to quit the game?", dialog.mainText.GetComponent<Text>().text);
        // Escape closes the dialog without quitting and stays in GUILevels.
        Key(KeyCode.Escape);
        Assert.False(dialog.isDialogActive);
        Assert.IsType<GUILevels>(fsm.currentState);
        bool chained = false;
        // The yes callback opens a second dialog. The second Yes must reach the inner callback, so
        // a dialog can be reopened from its own yes handler.
        dialog.OpenDialog("", false, "", false, () => dialog.OpenDialog("", false, "", false, () => chained = true, null), null);
        dialog.Yes();
        dialog.Yes();
        Assert.True(chained);
        quit.Quit();
        // Return confirms the quit, and Host.Step returns false once the application has quit.
        Host.Press(KeyCode.Return);
        Assert.False(Host.Step());
    }

    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer, true)]
    [InlineData(RuntimePlatform.Android, false)]
    public void OpenUrl_OpensTheUrlOnYesAndQuitsOnlyOnStandalone(RuntimePlatform platform, bool quits)
    {
        TestGame.Start();
        // On the standalone Linux player, Yes opens the URL and quits. On Android it only opens
        // the URL and play goes on.
        Host.platform = platform;
        var dialog = new GameObject("Dialog");
        dialog.SetActive(false);
        var link = new GameObject("Link").AddComponent<OpenUrlButtonHandler>();
        link.target = Dialog(dialog.AddComponent<ConfirmDialog>());
        link.url = "https://example.org";
        link.Open();
        Host.Press(KeyCode.Return);
        Assert.Equal(!quits, Host.Step());
        Assert.Equal("https://example.org", Host.lastOpenedUrl);
    }

    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, "", "ios")]
    [InlineData(RuntimePlatform.Android, "com.amazon.venezia", "amazon")]
    [InlineData(RuntimePlatform.Android, "com.android.vending", "google")]
    [InlineData(RuntimePlatform.Android, "", null)]
    [InlineData(RuntimePlatform.LinuxPlayer, "", null)]
    public void RateButton_PicksTheStoreByPlatformAndInstallerElseHides(RuntimePlatform platform, string installer, string url)
    {
        TestGame.Start();
        Host.platform = platform;
        Host.installerName = installer;
        // Without the steam argument, the store is chosen by platform for iOS and by installer
        // name on Android. Any other case leaves the URL null and disables the text and the
        // button.
        Assert.DoesNotContain("-steam", Environment.GetCommandLineArgs());
        var go = new GameObject("Rate");
        go.SetActive(false);
        var rate = go.AddComponent<UIRateButton>();
        (rate.iOSStoreUrl, rate.AmazonStoreUrl, rate.GooglePlayStoreUrl, rate.SteamStoreUrl) = ("ios", "amazon", "google", "steam");
        var link = go.AddComponent<OpenUrlButtonHandler>();
        var text = go.AddComponent<Text>();
        var button = go.AddComponent<Button>();
        go.SetActive(true);
        Assert.Equal(url, link.url);
        Assert.Equal(url != null, text.enabled);
        Assert.Equal(url != null, button.enabled);
    }

    [Fact]
    public void Job10_PagesTurnWithArrowsOnlyWhereThereIsMore()
    {
        TestGame.Start();
        var go = new GameObject("Pages");
        // Kept inactive until the pages and arrows are assigned.
        go.SetActive(false);
        var pages = go.AddComponent<Pages>();
        for (int i = 0; i < 3; i++) pages.objs.Add(Child(go, "Page" + i));
        pages.leftButton = Child(go, "Left").AddComponent<Button>();
        pages.rightButton = Child(go, "Right").AddComponent<Button>();
        go.SetActive(true);
        Host.Step();
        // Encodes the view as an optional "<" for the left arrow, a 1 or 0 per page, and an
        // optional ">" for the right arrow.
        Func<string> shown = () => (pages.leftButton.gameObject.activeSelf ? "<" : "")
            + string.Concat(pages.objs.Select(o => o.activeSelf ? "1" : "0")) + (pages.rightButton.gameObject.activeSelf ? ">" : "");
        Assert.Equal("100>", shown());
        pages.rightButton.onClick.Invoke();
        Assert.Equal("<010>", shown());
        pages.rightButton.onClick.Invoke();
        // The right click already moved to the last page. Next there neither wraps nor shows a
        // right arrow.
        pages.Next();
        Assert.Equal("<001", shown());
        pages.leftButton.onClick.Invoke();
        Assert.Equal("<010>", shown());
    }

    [Fact]
    public void Credits_ShowTheirObjectsOneByOneThenEndTheSubScene()
    {
        Credits credits = null;
        // Adds a two-object Credits to the first loadable sub scene before the game starts.
        var fsm = Setup(s =>
        {
            credits = Child(s.loadableScenes[0].gameObject, "Credits").AddComponent<Credits>();
            credits.objs.Add(Child(credits.gameObject, "A"));
            credits.objs.Add(Child(credits.gameObject, "B"));
        });
        StepUntil(() => fsm.currentState is GUIPlay);
        Host.Step();
        // Only the first object is shown at first. Each Next shows the following object, and
        // passing the last hides everything and ends the sub scene, so sub scene 1 becomes
        // current.
        Assert.Equal(new[] { true, false }, credits.objs.Select(o => o.activeSelf));
        credits.Next();
        Assert.Equal(new[] { false, true }, credits.objs.Select(o => o.activeSelf));
        Assert.Same(Sub(0), Current);
        credits.Next();
        Assert.Equal(new[] { false, false }, credits.objs.Select(o => o.activeSelf));
        Assert.Same(Sub(1), Current);
    }

    [Fact]
    public void GUICredits_EscapeGoesToLevels()
    {
        var fsm = Setup();
        StepUntil(() => fsm.currentState is GUIPlay);
        // Switches to the base GUIState and gives its object a GUICredits, so Escape there leads
        // to GUILevels.
        fsm.SetStateByType<GUIState>();
        fsm.currentState.gameObject.AddComponent<GUICredits>();
        Key(KeyCode.Escape);
        Assert.IsType<GUILevels>(fsm.currentState);
    }

    [Fact]
    public void TitleState_WaitsForAClickThenFinishes()
    {
        var game = TestGame.Start();
        // The switch sound needs a listener, a sound manager and a main camera, and audio is
        // enabled so that it plays.
        game.AddComponent<AudioListener>();
        game.AddComponent<VirtualAudioListener>();
        game.AddComponent<SoundInstanceManager>();
        new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
        SoundDefinitionPlayer.isAudioEnabled = true;
        var title = new GameObject("Title").AddComponent<TitleState>();
        title.title = title.gameObject.AddComponent<Image>();
        title.triggerText = Child(title.gameObject, "Trigger").AddComponent<Text>();
        title.switchSound1 = ScriptableObject.CreateInstance<SoundDefinition>();
        title.switchSound1.clips.Add(AudioClip.Create("switch", 4410, 1, 44100, false));
        int finished = 0;
        title.onFinish.AddListener(() => finished++);
        title.StartSequence();
        // Three frames without a click do not finish the sequence. A mouse press and one frame
        // then fire onFinish exactly once.
        Steps(3);
        Assert.Equal(0, finished);
        Host.PressMouse(0);
        Host.Step();
        Assert.Equal(1, finished);
    }

    [Fact]
    public void TimedSceneEnd_EndsItsSubSceneAfterItsTime()
    {
        // The scene end waits 1 s. After four 0.3 s steps (1.2 s) sub scene 0 is still current,
        // and one more step moves to sub scene 1.
        var fsm = Setup(s => Child(s.loadableScenes[0].gameObject, "End").AddComponent<TimedSceneEnd>().time = 1f);
        StepUntil(() => fsm.currentState is GUIPlay);
        Steps(4, 0.3f);
        Assert.Same(Sub(0), Current);
        Host.Step(0.3f);
        Assert.Same(Sub(1), Current);
    }
}
