/*
 * Drives the story flow through the GUI state machine. GUIStartGame loads the registered "scene",
 * picks a sub-scene from the asked id, the editor's test scene or saved Progress, and hands over
 * to GUIPlay or GUILevels. Sub-scenes then end into their next scene or a named exit, saving
 * progress. Setup resets the statics the flow reads and builds the GUI inactive, activating it
 * last so the start state runs only once everything is wired.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

public class StoryTests
{
    // The Game prefab's GUI and the "scene", joined as example/Program.cs does (shared with MenuTests).
    internal static ObjectFSM Setup(Action<GameScene> build = null)
    {
        var game = TestGame.Start();
        // These statics outlive a test, so each is reset to its no-choice value.
        GUIStartGame.sceneIdToLoad = -1;
        GameScene.lastEnteredScene = -1;
        GameScene.testSceneLoaded = false;
        ExhibitionMode.modeEnabled = false;
        SoundDefinitionPlayer.isAudioEnabled = true;
        game.AddComponent<AudioSource>();
        game.AddComponent<MusicPlayer>();
        var gui = Child(game, "GUI");
        gui.SetActive(false);
        var fsm = gui.AddComponent<ObjectFSM>();
        gui.AddComponent<GameGUI>().loading = Child(gui, "Loading");
        fsm.startState = Child(gui, "StartGame").AddComponent<GUIStartGame>();
        Child(gui, "Play").AddComponent<GUIPlay>().pauseButton = Child(gui, "PauseButton");
        var levels = Child(gui, "Levels").AddComponent<GUILevels>();
        levels.debugMenu = Child(levels.gameObject, "DebugMenu");
        levels.resumeButton = Child(levels.gameObject, "ResumeButton");
        var dialog = Child(levels.gameObject, "ConfirmDialog");
        dialog.SetActive(false);
        levels.confirmDialog = dialog.AddComponent<ConfirmDialog>();
        Host.RegisterScene("scene", () =>
        {
            var scene = new GameObject("GameScene").AddComponent<GameScene>();
            scene.subSceneFsm = Child(scene.gameObject, "SubScenes").AddComponent<ObjectFSM>();
            // Three sub-scenes chained 0 to 1 to 2; the last has no next scene, so ending it
            // finishes the story.
            for (int i = 0; i < 3; i++)
                scene.loadableScenes.Add(Child(scene.subSceneFsm.gameObject, "Sub" + i).AddComponent<SubSceneState>());
            scene.loadableScenes[0].nextScene = scene.loadableScenes[1];
            scene.loadableScenes[1].nextScene = scene.loadableScenes[2];
            new GameObject("AtmoManager").AddComponent<AtmoManager>();
            var mainCamera = new GameObject("MainCamera");
            Child(mainCamera, "Camera").AddComponent<Camera>().tag = "MainCamera";
            mainCamera.AddComponent<MainCamera>();
            if (build != null) build(scene);
        });
        gui.SetActive(true);
        return fsm;
    }

    internal static SubSceneState Sub(int id) => GameScene.instance.loadableScenes[id];
    internal static ObjectFSMState Current => GameScene.instance.subSceneFsm.currentState;

    /// <summary>
    /// Steps at most 200 frames and then asserts, so a flow that never arrives fails instead of
    /// hanging.
    /// </summary>
    internal static void StepUntil(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++) Host.Step();
        Assert.True(done());
    }

    /// <summary>
    /// Press and release each get their own step, so the key is seen down for one frame.
    /// </summary>
    internal static void Key(KeyCode key)
    {
        Host.Press(key);
        Host.Step();
        Host.Release(key);
        Host.Step();
    }

    [Fact]
    public void Job02_StartGameLoadsTheSceneAndResumesAtTheSavedProgress()
    {
        var fsm = Setup();
        // With progress 1, the first step is still in GUIStartGame with the loading screen up and
        // sound muted; once GUIPlay runs, Sub(1) is current and both are undone.
        Progress.levelProgress = 1;
        Host.Step();
        Assert.IsType<GUIStartGame>(fsm.currentState);
        Assert.True(GameGUI.instance.loading.activeSelf);
        Assert.False(SoundDefinitionPlayer.isAudioEnabled);
        StepUntil(() => fsm.currentState is GUIPlay);
        Assert.Same(Sub(1), Current);
        Assert.False(GameGUI.instance.loading.activeSelf);
        Assert.True(SoundDefinitionPlayer.isAudioEnabled);
    }

    [Theory]
    [InlineData(2, true, true, 2)]
    [InlineData(-1, true, true, 0)]
    [InlineData(-1, false, false, 1)]
    [InlineData(-1, false, true, -1)]
    public void StartGame_LoadsAskedSceneElseEditorTestSceneElseProgressElseLevels(int sceneIdToLoad, bool editor, bool finished, int expected)
    {
        var fsm = Setup(s => s.testScene = s.loadableScenes[0]);
        Host.isEditor = editor;
        GUIStartGame.sceneIdToLoad = sceneIdToLoad;
        Progress.levelProgress = 1;
        Progress.finished = finished;
        StepUntil(() => fsm.currentState is GUIPlay || fsm.currentState is GUILevels);
        Assert.Equal(expected < 0 ? typeof(GUILevels) : typeof(GUIPlay), fsm.currentState.GetType());
        Assert.Same(expected < 0 ? null : Sub(expected), Current);
        Assert.Equal(editor && sceneIdToLoad < 0, GameScene.testSceneLoaded);
        // The asked id is consumed: it is back to -1 whichever way was taken.
        Assert.Equal(-1, GUIStartGame.sceneIdToLoad);
    }

    [Fact]
    public void StartGame_UnloadsTheLoadedSceneFirst()
    {
        var fsm = Setup();
        StepUntil(() => fsm.currentState is GUIPlay);
        var first = GameScene.instance;
        GUIStartGame.sceneIdToLoad = 2;
        // Restarting from GUIStartGame must unload the first GameScene; Unity's bool conversion of
        // the destroyed component is what makes Assert.False pass.
        fsm.SetStateByType<GUIStartGame>();
        StepUntil(() => fsm.currentState is GUIPlay);
        Assert.False(first);
        Assert.Same(Sub(2), Current);
    }

    [Fact]
    public void Job05_SubScenesRunInOrderSaveProgressAndTheEndReturnsToLevels()
    {
        var fsm = Setup();
        StepUntil(() => fsm.currentState is GUIPlay);
        // Ending a sub-scene moves to its next scene at once, records it as last entered and saves
        // its index under progressLevel.
        Sub(0).End();
        Assert.Same(Sub(1), Current);
        Assert.Equal(1, GameScene.lastEnteredScene);
        Assert.Equal(1, PlayerPrefs.GetInt("progressLevel"));
        Sub(1).End();
        // Ending the last one marks the story finished, clears lastEnteredScene and returns to
        // GUIStartGame, which then opens the levels menu.
        Sub(2).End();
        Assert.True(Progress.finished);
        Assert.Equal(-1, GameScene.lastEnteredScene);
        Assert.IsType<GUIStartGame>(fsm.currentState);
        StepUntil(() => fsm.currentState is GUILevels);
    }

    [Fact]
    public void SubScene_EndWithAnExitGoesToThatExitsSceneAndAnUnknownExitThrows()
    {
        var fsm = Setup(s =>
        {
            s.loadableScenes[0].exits.Add(new SubSceneState.SceneExit { name = "back", scene = s.loadableScenes[1] });
            s.loadableScenes[0].exits.Add(new SubSceneState.SceneExit { name = "skip", scene = s.loadableScenes[2] });
        });
        StepUntil(() => fsm.currentState is GUIPlay);
        // An unknown exit name throws and leaves the current sub-scene unchanged.
        Assert.Throws<UnityException>(() => Sub(0).End("nope"));
        Assert.Same(Sub(0), Current);
        Sub(0).End("skip");
        Assert.Same(Sub(2), Current);
        // End on Sub(0) switches even while Sub(2) is current, so the exit taken depends on the
        // sub-scene End is called on.
        Sub(0).End("back");
        Assert.Same(Sub(1), Current);
    }

    [Fact]
    public void SceneEntered_NeverLowersProgress()
    {
        var fsm = Setup();
        // Entering scene 0 records it as last entered but keeps the higher saved progress 2.
        Progress.levelProgress = 2;
        GUIStartGame.sceneIdToLoad = 0;
        StepUntil(() => fsm.currentState is GUIPlay);
        Assert.Equal(0, GameScene.lastEnteredScene);
        Assert.Equal(2, Progress.levelProgress);
    }

    [Fact]
    public void SetScene_RelaxesPhysicsScenesAtTimeScale10ThenSetsTheScene()
    {
        // Sub(2), the one with a relax time, is expected to be current first at time scale 10
        // while progress is still 0. Five steps later GUIStartGame is still running, and only then
        // does Sub(0) become current at time scale 1.
        var fsm = Setup(s => s.loadableScenes[2].physicsRelaxTime = 1f);
        StepUntil(() => GameScene.instance && Current);
        Assert.Same(Sub(2), Current);
        Assert.Equal(10f, Time.timeScale);
        Assert.Equal(0, Progress.levelProgress);
        Steps(5);
        Assert.IsType<GUIStartGame>(fsm.currentState);
        StepUntil(() => fsm.currentState is GUIPlay);
        Assert.Same(Sub(0), Current);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, GameScene.lastEnteredScene);
    }
}
