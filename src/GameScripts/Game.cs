/*
 * Game singleton: the first instance wins and later ones destroy themselves in Awake. It caches
 * the input and font managers, caps the frame rate at 60 and tracks unscaled time between Updates.
 * It also reports the platform and input mode, letting the editor pretend to be another platform
 * or force touch input.
 */
using UnityEngine;

public class Game : MonoBehaviour 
{
    public static Game instance;
    public static FontManager fontManager;
    public static InputManager input;

    public bool testTouchInput;

    private float lastRealTimeSinceStartup = 0;

    public static bool useMouseInput
    {
        get
        {
            // In the editor, testTouchInput reports no mouse so touch paths can be tried.
            if (Application.isEditor && instance && instance.testTouchInput)
                return false;

            return Input.mousePresent;
        }
    }

    public static bool isQuitting
    {
        get;
        private set;
    }

    public static float realDeltaTime
    {
        get;
        private set;
    }

    public RuntimePlatform editorTestPlatform = Application.platform;

    public static RuntimePlatform platform
    {
        get
        {
            // The editor reports editorTestPlatform instead of the real platform.
            if(instance && Application.isEditor)
                return instance.editorTestPlatform;
            else
                return Application.platform;
        }
    }

    public static bool platformIsWebplayer
    {
        get
        {
            return Application.isWebPlayer;
        }
    }

    public static bool platformIsStandalone
    {
        get
        {
            return platform == RuntimePlatform.WindowsPlayer ||
                platform == RuntimePlatform.LinuxPlayer ||
                platform == RuntimePlatform.OSXPlayer;
        }
    }

    public Camera guiCamera;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        Application.targetFrameRate = 60;
        input = FindObjectOfType<InputManager>();
        fontManager = FindObjectOfType<FontManager>();

        // Quits when a genuineness check is available and fails.
        if(Application.genuineCheckAvailable && !Application.genuine)
            Application.Quit();
    }

    // Update is called once per frame
    void Update () {
        // realtimeSinceStartup ignores timeScale, so this stays true during slow or fast motion;
        // the first Update measures from zero.
        realDeltaTime = Time.realtimeSinceStartup - lastRealTimeSinceStartup;
        lastRealTimeSinceStartup = Time.realtimeSinceStartup;
    }

    void OnApplicationQuit()
    {
        isQuitting = true;
    }
}
