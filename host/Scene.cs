/*
 * Builds in code the objects the app looks up: the canvas, the AR camera, the model root with the
 * database loader, the sunlight, and the AR manager with its template objects. The MixUIManager
 * root gets its components and field references while inactive and is switched on last. This way
 * its Awake and OnEnable run only after every reference is set. Commands finds the canvas by its
 * name "Canvas", and the root by "MixUIManager".
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The scene Unity would load: the canvas, the AR camera and the model
    /// root, and the scene root carrying MixUIManager and the components it looks up on itself.
    /// </summary>
    public static class Scene
    {
        public static MixUIManager Build(string homeUrl, string modelUrl, string dataPath)
        {
            Application.persistentDataPath = dataPath;
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();

            GameObject camera = new GameObject("ARCamera");
            camera.AddComponent<Camera>();
            // The camera starts inactive, so it renders nothing until something enables it.
            camera.SetActive(false);
            GameObject models = new GameObject("MainObjRoot");
            GameObject database = new GameObject("Database");
            database.transform.SetParent(models.transform);
            // Deactivated before its components are added, so their Awake waits until the object
            // is activated.
            database.SetActive(false);
            database.AddComponent<Loader.DownloadGlobal>();
            DatabasePage databaseConfig = database.AddComponent<DatabasePage>();
            GameObject sunlight = new GameObject("GlobalSunlight");
            sunlight.AddComponent<Light>();

            // AR: the manager, and the prefabs it instantiates (kept under an inactive holder).
            GameObject prefabs = new GameObject("Prefabs");
            // The holder is inactive, so the device and light under it stay dormant templates
            // handed to the AR manager.
            prefabs.SetActive(false);
            GameObject device = new GameObject("ARCore Device");
            device.transform.SetParent(prefabs.transform);
            device.AddComponent<GoogleARCore.ARCoreSession>();
            new GameObject("First Person Camera").transform.SetParent(device.transform);
            // Looks the child up by name right after creating it, so it can receive its Camera.
            device.transform.Find("First Person Camera").gameObject.AddComponent<Camera>();
            GameObject light = new GameObject("Environmental Light");
            light.transform.SetParent(prefabs.transform);
            light.AddComponent<Light>();
            GameObject ar = new GameObject("ARManager");
            ARManagerCtrl arManager = ar.AddComponent<ARManagerCtrl>();
            arManager.ARCoreDevicePrefab = device;
            arManager.EnvironmentalLightPrefab = light;
            arManager.m_ARCoreObjs = new GameObject("ARCoreObjs");
            arManager.m_ARCoreObjs.transform.SetParent(ar.transform);
            arManager.groundPlane = new GameObject("GroundPlane");

            GameObject root = new GameObject("MixUIManager");
            // Inactive so that adding MixUIManager and the components it looks up on itself does
            // not yet run their Awake.
            root.SetActive(false);
            MixUIManager manager = root.AddComponent<MixUIManager>();
            root.AddComponent<OpCaptureImage>();
            root.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
            root.AddComponent<LocationAPI>();
            root.AddComponent<ScanAPI>();
            root.AddComponent<AndroidPermissionExampleScript>();
            PermissionDevice.Install(true);
            manager.HOME_URL = homeUrl;
            manager.MODEL_URL = modelUrl;
            manager.MainCanvas = canvas.GetComponent<Canvas>();
            manager.ARCamera = camera.GetComponent<Camera>();
            manager.MainObjRoot = models;
            manager.GlobalSunlight = sunlight;
            manager.DatabaseConfig = databaseConfig;
            // Activating last starts the manager with all references already assigned.
            root.SetActive(true);
            return manager;
        }
    }
}
