// The start: does the Unity player's part for the game's first scene on the engine stand-in, and prints what it sees.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Makes a named child under parent. Scene membership and prefab status are read from the root,
    /// so a child of the prefab stays asleep, like the prefab itself.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static void Main()
    {
        // The Game prefab as the first scene holds it (art and sounds are blank placeholders).
        var game = Host.NewPrefab("Game");
        // Nothing added to this prefab wakes here: Host.Sync only wakes components whose root is
        // not a prefab, so Awake waits for a live copy.
        game.AddComponent<Game>();
        game.AddComponent<InputManager>();
        game.AddComponent<FontManager>().defaultFont = new Font("placeholder");
        game.AddComponent<ScreenManager>();
        game.AddComponent<FrameTickManager>();
        game.AddComponent<PhysicsTouchInput>();
        game.AddComponent<SoundInstanceManager>();
        game.AddComponent<VirtualAudioListener>();
        game.AddComponent<AudioSource>();
        game.AddComponent<MusicPlayer>();
        game.AddComponent<CursorManager>();

        var gui = Child(game, "GUI");
        var fsm = gui.AddComponent<ObjectFSM>();
        var gameGui = gui.AddComponent<GameGUI>();
        gui.AddComponent<EventSystem>();
        gameGui.loading = Child(gui, "Loading");
        gameGui.loading.AddComponent<Text>();
        gameGui.loading.AddComponent<LoadingText>();
        fsm.startState = Child(gui, "StartGame").AddComponent<GUIStartGame>();
        Child(gui, "Play").AddComponent<GUIPlay>().pauseButton = Child(gui, "PauseButton");
        var levels = Child(gui, "Levels").AddComponent<GUILevels>();
        levels.debugMenu = Child(gui, "DebugMenu");
        levels.resumeButton = Child(gui, "ResumeButton");
        levels.confirmDialog = Child(gui, "ConfirmDialog").AddComponent<ConfirmDialog>();
        levels.confirmDialog.gameObject.SetActive(false);

        // The scene that GUIStartGame loads.
        Host.RegisterScene("scene", () =>
        {
            // Runs inside Host's scene load. New objects join the loading scene, and their Awake
            // calls are held until this callback returns, then run in creation order.
            var scene = new GameObject("GameScene").AddComponent<GameScene>();
            scene.subSceneFsm = Child(scene.gameObject, "SubScenes").AddComponent<ObjectFSM>();
            scene.loadableScenes.Add(Child(scene.subSceneFsm.gameObject, "Intro").AddComponent<SubSceneState>());
            // allAnimations is set right after AddComponent; because Awake is held until the build
            // ends, the component already sees the empty array when it wakes.
            new GameObject("AnimationManager").AddComponent<AnimationManager>().allAnimations = new SpriteAnimation[0];
            new GameObject("CharacterManager").AddComponent<CharacterManager>();
            new GameObject("AtmoManager").AddComponent<AtmoManager>();
            var mainCamera = new GameObject("MainCamera");
            // The tag goes on the child that holds the Camera, since Camera.main checks the tag of
            // the camera's own object.
            Child(mainCamera, "Camera").AddComponent<Camera>().tag = "MainCamera";
            mainCamera.AddComponent<MainCamera>();
        });

        // The first scene, as the player loads it before the first frame.
        var ensure = new GameObject("EnsureGameInstance");
        // Deactivating first keeps EnsureGameInstance from waking inside AddComponent, so
        // gamePrefab is set before its Awake; SetActive(true) then wakes it through
        // Host.UpdateTree.
        ensure.SetActive(false);
        ensure.AddComponent<EnsureGameInstance>().gamePrefab = game;
        ensure.SetActive(true);
        Console.WriteLine("Game prefab woke: Game.instance " + (Game.instance ? Game.instance.name : "missing")
            + ", input " + (Game.input ? "found" : "missing") + ", fonts " + (Game.fontManager ? "found" : "missing"));
        Console.WriteLine("Genuine check available: " + Application.genuineCheckAvailable + ", genuine: " + Application.genuine);

        int frame = 0;
        bool running = true;
        while (running)
        {
            // Step returns false on the frame that handles a quit request, and that frame is still
            // printed below before the loop ends.
            running = Host.Step();
            frame++;
            // state stays null until a GameGUI instance exists.
            var state = GameGUI.instance ? GameGUI.instance.fsm.currentState : null;
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name);
            Console.WriteLine("Frame " + frame + ": GUI state " + (state ? state.GetType().Name : "none")
                + ", loading shown: " + (GameGUI.instance && GameGUI.instance.loading.activeSelf)
                + ", loaded scenes: " + string.Join(", ", scenes));
        }
        Console.WriteLine("Application quit: " + Host.hasQuit + " (Game.isQuitting: " + Game.isQuitting + ")");
    }
}
