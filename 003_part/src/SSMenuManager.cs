/*
 * Static facade over the menu manager instance in the scene. It switches between menu panels, the
 * taxi object and game levels. _instance is set in Start; most static calls return early before
 * then, but DisplayGMLoader does not check it. Game content lives in a container found by name
 * through SetContainer and destroyed on launch, after which unused assets are unloaded and a
 * garbage collection is forced. Showing a panel reapplies the default lighting, skybox and UI
 * cameras, and the menu camera comes back on 0.2 seconds later.
 */
using System;
using UnityEngine;

public class SSMenuManager : MonoBehaviour
{
    public GameObject menuSystem;
    public GameObject menuCam;
    public MenuManager menuManager;
    public GameObject taxiInt;
    public UIManager uiManager;
    public SSSceneSettings defaultSceneSettings;
    public GameObject GMLoader;
    //--------------------------------------------------
    // STATIC
    //--------------------------------------------------
    public static int currentAvatar;

    /// <summary>
    /// Root of the loaded game content; SetContainer sets it and DeleteContainer nulls it.
    /// </summary>
    private static GameObject _container;

    //--------------------------------------------------
    // GETTERS & SETTERS
    //--------------------------------------------------

    private static SSMenuManager _instance;
    public static SSMenuManager Instance
    {
        get { return _instance; }
    }
    /// <summary>
    /// The current taxi instance, created by EnableTaxi and destroyed by DismissTaxi.
    /// </summary>
    public GameObject _taxiObject;

    private static GameObject _gmLoader;

    public static GameObject GetContainer()
    {
        return _container;
    }

    public static void DisplayGMLoader()
    {
        // Needs _instance. The loader is spawned at the origin before the old container is removed
        // and the GameMode scene starts loading.
        _gmLoader = Instantiate(_instance.GMLoader, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        if (_container)
            DeleteContainer();
        ApplyDefaultSceneSettings();
        SSGameLauncher.QuickLaunch();
    }

    public static void RemoveGMLoader()
    {
        if (_gmLoader != null)
        {
            Destroy(_gmLoader);
            _gmLoader = null;
        }
    }

    public static void HideContainer()
    {
        if (_container != null)
            _container.SetActive(false);
    }

    public static void ActivateContainer()
    {
        if (_container != null)
            _container.SetActive(true);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a container hidden by HideContainer cannot
    /// be found again and relies on the stored reference.
    /// </summary>
    public static void SetContainer()
    {
        // NOTE: Too hard coded, but it works for now.
        _container = GameObject.Find("GameContainer");
    }

    public static void DeleteContainer()
    {
        if (_container != null)
        {
            Destroy(_container);
            // Nulling the field lets the null checks elsewhere treat the container as gone.
            _container = null;
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }

    void DeleteContainerHelper()
    {
        DeleteContainer();
     }
    //--------------------------------------------------
    // STATIC FUNCTIONS
    //--------------------------------------------------

    public static void BringInPanel(string panel, bool enablemusic = true)
    {
        if (_instance == null)
            return;

        // The menu camera stays off while the panel is set up and is turned back on through Invoke
        // by name after 0.2 seconds.
        _instance.menuCam.SetActive(false);
        ApplyDefaultSceneSettings();

        if (enablemusic)
            _instance.menuManager.startMusic();

        // An unknown panel name shows no panel, but the menu system is still activated below.
        switch(panel)
        {
            case "Panel Gear":
                _instance.menuManager.BringInLocker();
                break;
            case "Panel Coins":
                _instance.menuManager.BringInCoins();
                break;
            case "Panel Home Base":
                _instance.menuManager.BringInHomeBase();
                break;
            case "Panel LoadScreen":
                _instance.menuManager.BringInLoadScreen();
                break;

            case "Panel GM LoadScreen":
                // Starts the GM level itself instead of showing a menu panel.
                DisplayGMLoader();
                break;

            case "GM Level Select":
                _instance.menuManager.BringInPlay();
                break;
        }

        _instance.menuSystem.SetActive(true);
        _instance.Invoke("ActivateCamera", 0.2f);

        // Frees assets left over from the previous screen.
        Resources.UnloadUnusedAssets();
        GC.Collect();        
    }


    void ActivateCamera()
    {
        _instance.menuCam.SetActive(true);
    }

    public static void Dismiss(GameObject callBack)
    {
        if (_instance == null)
            return;

        // The callback object is activated first so it can receive DismissMainMenu. It must
        // implement that method, because this SendMessage requires a receiver.
        callBack.SetActive(true);
        _instance.menuManager.stopMusic(0, 0);

        callBack.SendMessage("DismissMainMenu");

        _instance.menuCam.SetActive(false);
        _instance.menuSystem.SetActive(false);
    }

    public static void DismissTaxi()
    {
        if (_instance == null)
            return;

        // With no taxi present, only the menu camera is turned off.
        if (_instance._taxiObject)
        {
            _instance._taxiObject.SetActive(false);
            Destroy(_instance._taxiObject);
            _instance._taxiObject = null;

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        else
        {
            _instance.menuCam.SetActive(false);
        }
    }

    public static void EnableTaxi(bool quickLaunch = false, string loaderscreen = "Panel LoadScreen")
    {
        if (_instance == null)
            return;

        if (quickLaunch)
        {
            BringInPanel(loaderscreen, false);
            // The GM load screen launches the level itself (DisplayGMLoader).
            if (loaderscreen != "Panel GM LoadScreen")
                SSGameLauncher.QuickLaunch();
        }
        else
        {
            // Taxi path: spawns the taxi prefab at the origin and hides the menu instead of
            // showing a loader.
            _instance._taxiObject = Instantiate(_instance.taxiInt, Vector3.zero, Quaternion.identity) as GameObject;
            _instance._taxiObject.SetActive(true);
            _instance.menuSystem.SetActive(false);
        }

        // Both paths remove the previous game container.
        if (_container)
            DeleteContainer();
    }

    public static void ApplySceneSettings(SSSceneSettings settings)
    {
        if (_instance == null)
            return;

        // Ambient light and skybox are global RenderSettings, so they stay in effect until the
        // next call.
        RenderSettings.ambientLight = settings.ambientLight;
        RenderSettings.skybox       = settings.sceneSkybox;        

        if (_instance != null)
        {
            // The UI manager then ray-casts through the given camera and UI camera list.
            _instance.uiManager.rayCamera = settings.rayCamera;
            _instance.uiManager.uiCameras = settings.uiCameras;
        }
    }

    public static void ApplyDefaultSceneSettings()
    {
        if (_instance == null)
            return;

        ApplySceneSettings(_instance.defaultSceneSettings);
    }

    void Start()
    {
        // Set in Start, so static calls made from other objects' Awake run before it and are
        // ignored.
        _instance = this;
    }
}
