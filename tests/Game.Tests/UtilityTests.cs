/*
 * Drives the game's utility components through a simulated frame loop and checks what they visibly
 * do: the object state machine and its history, a delayed one-shot event relay, a pooled
 * instantiator, editor-only debug keys, and startup and scene loading. Each test calls
 * TestGame.Start first and then builds its objects directly in code. Fsm is shared by the two
 * state-machine tests and gives each of them a GUI root with a Title state and a Menu state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class UtilityTests
{
    static ObjectFSM Fsm(out GUIState title, out ObjectFSMState menu)
    {
        var gui = new GameObject("GUI");
        // The root stays inactive while its components and child states are added, so Unity runs
        // their Awake only at SetActive(true), when both children already exist.
        gui.SetActive(false);
        var fsm = gui.AddComponent<ObjectFSM>();
        title = TestGame.Child(gui, "Title").AddComponent<GUIState>();
        menu = TestGame.Child(gui, "Menu").AddComponent<ObjectFSMState>();
        gui.SetActive(true);
        return fsm;
    }

    [Fact]
    public void Job25_StartEventRelaysIntoTheStateMachine()
    {
        TestGame.Start();
        var fsm = Fsm(out var title, out var menu);
        var changes = new List<ObjectFSMState>();
        fsm.OnStateChanged += changes.Add;
        var logic = new GameObject("Logic");
        // Inactive for the same reason as in Fsm: SetState, EventRelay and StartEvent get their
        // fields set before they wake.
        logic.SetActive(false);
        var setState = logic.AddComponent<SetState>();
        // The first Host.Step is expected to put Title, the only GUIState child, in charge.
        setState.fsm.Add(fsm);
        setState.stateName = "GUIState";
        var relay = logic.AddComponent<EventRelay>();
        relay.delay = 0.5f;
        // With singleActivation set, the second Invoke further down must not schedule another
        // switch, so Title survives sixty more steps.
        relay.singleActivation = true;
        relay.evt.AddListener(() => fsm.SetStateByName("Menu", null));
        logic.AddComponent<StartEvent>().onStart.AddListener(relay.Invoke);
        logic.SetActive(true);

        Host.Step();
        Assert.Same(title, fsm.currentState);
        Assert.True(title.gameObject.activeSelf);
        Assert.False(menu.gameObject.activeSelf);
        // The 0.5-second delay has not run out after twenty more steps but has after forty, so
        // Menu takes over between them.
        TestGame.Steps(20);
        Assert.Same(title, fsm.currentState);
        TestGame.Steps(20);
        Assert.Same(menu, fsm.currentState);
        Assert.False(title.gameObject.activeSelf);
        // OnStateChanged fired exactly twice, once for each state entered, in order.
        Assert.Equal(new ObjectFSMState[] { title, menu }, changes);

        fsm.SetState(title);
        relay.Invoke();
        TestGame.Steps(60);
        Assert.Same(title, fsm.currentState);
    }

    [Fact]
    public void ObjectFSM_FindsStatesByTypeAndNameMakesMissingOnesAndKeepsTenInHistory()
    {
        TestGame.Start();
        var fsm = Fsm(out var title, out var menu);
        ObjectFSMState entered = null;

        fsm.SetStateByType<GUIState>();
        Assert.Same(title, fsm.currentState);
        int calls = 0;
        fsm.SetStateByType<GUIState>(s => calls++); // already there: only the callback
        Assert.Equal(1, calls);
        fsm.SetStateByName("Menu", s => entered = s);
        Assert.Same(menu, entered);
        // No child is a GUIReset, so the machine makes one as a new active child of its own
        // transform.
        fsm.SetStateByType(typeof(GUIReset));
        var made = fsm.currentState;
        Assert.IsType<GUIReset>(made);
        Assert.Same(fsm.transform, made.transform.parent);
        Assert.True(made.gameObject.activeSelf);
        fsm.SetState(title);
        // Leaving a state deactivates its object rather than destroying it, so the later lookup by
        // type name finds the same instance.
        Assert.False(made.gameObject.activeSelf);
        fsm.SetStateByType("GUIReset");
        Assert.Same(made, fsm.currentState);
        // The history holds one type per entered state: Title, Menu, the new GUIReset, Title,
        // GUIReset; the repeated GUIState call above added nothing.
        Assert.Equal(new[] { typeof(GUIState), typeof(ObjectFSMState), typeof(GUIReset), typeof(GUIState), typeof(GUIReset) }, fsm.stateHistory);
        // An unknown name throws and leaves the current state as it was.
        Assert.Throws<UnityException>(() => fsm.SetStateByName("Missing", null));
        Assert.Same(made, fsm.currentState);

        // After ten more Menu entries the history holds exactly ten, all of Menu's type, so the
        // older entries were dropped.
        for (int i = 0; i < 10; i++) fsm.SetStateByName("Menu", null);
        Assert.Equal(10, fsm.stateHistory.Count);
        Assert.All(fsm.stateHistory, t => Assert.Equal(typeof(ObjectFSMState), t));
    }

    [Fact]
    public void PooledInstantiator_ReusesObjectsAndResetsThemForPooling()
    {
        TestGame.Start();
        var prefab = Host.NewPrefab("Sound");
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<SoundInstance>();
        var pool = new GameObject("Sounds");
        pool.SetActive(false);
        var instantiator = pool.AddComponent<GameObjectInstantiator>();
        instantiator.prefab = prefab;
        // Activating the pool object pre-creates two children under it, which the assertion right
        // after checks.
        instantiator.startPoolSize = 2;
        pool.SetActive(true);
        var owner = new GameObject("Owner").transform;
        Assert.Equal(2, pool.transform.childCount);

        var first = instantiator.Create(owner, new Vector3(1, 2, 0), Quaternion.identity);
        // The pool hands back its last pooled object first: instance 1, then instance 0, and only
        // when the pool is empty does it make instance 2.
        Assert.Equal("Sounds instance 1", first.name);
        Assert.True(first.activeSelf);
        Assert.Same(owner, first.transform.parent);
        Assert.Equal(new Vector3(1, 2, 0), first.transform.position);
        first.GetComponent<SoundInstance>().keepAliveWhenPaused = true;

        // Destroy returns the object to the pool: keepAliveWhenPaused is reset, and the object is
        // deactivated and reparented under the pool.
        instantiator.Destroy(first);
        Assert.False(first.GetComponent<SoundInstance>().keepAliveWhenPaused);
        Assert.False(first.activeSelf);
        Assert.Same(pool.transform, first.transform.parent);
        Assert.Same(first, instantiator.Create(owner, Vector3.zero, Quaternion.identity));
        Assert.Equal("Sounds instance 0", instantiator.Create(owner, Vector3.zero, Quaternion.identity).name);
        Assert.Equal("Sounds instance 2", instantiator.Create(owner, Vector3.zero, Quaternion.identity).name);
        Assert.Same(first.GetComponent<AudioSource>(), first.GetComponentsImplementing<AudioSource>().Single());
        // All three created sounds now sit under owner.
        Assert.Equal(3, owner.gameObject.GetComponentsInChildrenImplementing<SoundInstance>().Length);

        instantiator.usePooling = false;
        // With pooling off, Create still applies the given rotation; z is compared to three
        // decimals.
        Assert.Equal(90f, instantiator.Create(owner, Vector3.zero, Quaternion.Euler(0, 0, 90)).transform.eulerAngles.z, 3);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DebugInput_KeysWorkOnlyInTheEditor(bool editor)
    {
        TestGame.Start();
        // These are static fields, so they keep values from earlier tests unless they are reset
        // here.
        FrameTickManager.manualFrameAdvance = FrameTickManager.fastForward = false;
        Host.isEditor = editor;
        new GameObject("Debug").AddComponent<DebugInput>();
        // Outside the editor both keys must have no effect; inside it, T turns on manual frame
        // advance and F turns on fast-forward with a time scale of 5.
        Host.Press(KeyCode.T);
        Host.Press(KeyCode.F);
        Host.Step();
        Assert.Equal(editor, FrameTickManager.manualFrameAdvance);
        Assert.Equal(editor, FrameTickManager.fastForward);
        Assert.Equal(editor ? 5f : 1f, Time.timeScale);
        // Escape clears both flags and restores a time scale of 1, with F also released in the
        // same frame.
        Host.Press(KeyCode.Escape);
        Host.Release(KeyCode.F);
        Host.Step();
        Assert.False(FrameTickManager.manualFrameAdvance);
        Assert.False(FrameTickManager.fastForward);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Startup_WaitsForSpaceInTheEditorAndSceneLoaderLoadsByIndex()
    {
        TestGame.Start();
        Host.isEditor = true;
        var loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        Host.RegisterScene("scene", () => { });
        Host.RegisterScene("level", () => { });
        new GameObject("Startup").AddComponent<Startup>();
        // In the editor Startup loads nothing until Space is pressed; after that, the first
        // registered scene loads within two steps.
        TestGame.Steps(3);
        Assert.Empty(loaded);
        Host.Press(KeyCode.Space);
        TestGame.Steps(2);
        Assert.Equal(new[] { "scene" }, loaded);

        var keep = new GameObject("Loader");
        // Keeps the loader alive across the scene load it triggers.
        keep.AddComponent<DontDestroyOnLoad>();
        var loader = keep.AddComponent<SceneLoader>();
        var log = new List<string>();
        loader.OnStartLoadScene += () => log.Add("start");
        // Reads the latest sceneLoaded name at the moment the event fires, so the log shows which
        // scene had just loaded.
        loader.OnSceneLoaded += () => log.Add("loaded " + loaded[loaded.Count - 1]);
        // Index 1 is the second registered scene, level; the log order is OnStartLoadScene, then
        // OnSceneLoaded, then the completion callback.
        loader.LoadScene(1, () => log.Add("done"));
        TestGame.Steps(3);
        Assert.Equal(new[] { "start", "loaded level", "done" }, log);
    }
}
