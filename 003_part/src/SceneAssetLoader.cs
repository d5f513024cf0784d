/*
 * Downloads a named asset bundle on Start when RunOnStart is set, reusing the cached copy when the
 * version matches. The URL is the live base plus PackageName, or the dev base when ServiceManager
 * reports dev mode. On success it records the package in a static list shared by every loader,
 * loads all assets and sends SceneAssetLoaded to CallbackObject. On error it sends
 * SceneAssetError, and Ready stays false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneAssetLoader : MonoBehaviour {

    public string PackageName;
    public string AssetName;
    /// <summary>
    /// Cache key used together with the URL; a different number makes LoadFromCacheOrDownload fetch
    /// the bundle again.
    /// </summary>
    public int version;

    public AssetBundle assetBundle;
    public float Progress;
    public WWW download;
    public bool Ready = false;

    public bool RunOnStart = true;

    public GameObject CallbackObject;

    /// <summary>
    /// Entries are only ever added as true, so IsAssetReady reports a package once any loader has
    /// finished it.
    /// </summary>
    private static Dictionary<string, bool> SceneAssetList = new Dictionary<string, bool>();

    public static string LiveURL = "http://assets.example/unity/3.0/";
    public static string DevURL = "http://stg.assets.example/unity/3.0/";

    public static bool IsAssetReady(string name)
    {
        if (SceneAssetList.ContainsKey(name))
            return true;
        return false;
    }

    void Start()
    {
        if (RunOnStart)
            StartCoroutine(DownloadAndCache());
    }

    IEnumerator DownloadAndCache()
    {
        string url = LiveURL + PackageName;
        url = LiveURL + PackageName;

        if (ServiceManager.IsDevMode())
        {
            url = DevURL + PackageName;
        }

        Debug.Log("Start downloading package:" + url);
        download = WWW.LoadFromCacheOrDownload(url, version);

        yield return download;

        if (download.error != null)
        {
            if (CallbackObject != null)
            {
                CallbackObject.SendMessage("SceneAssetError", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            SceneAssetList[PackageName] = true;
            Ready = true;
            Debug.Log("Downloaded game packages:" + PackageName);

            assetBundle = download.assetBundle;

            assetBundle.LoadAll();

            if (CallbackObject != null)
            {
                CallbackObject.SendMessage("SceneAssetLoaded", SendMessageOptions.DontRequireReceiver);
            }
        }
        // Disposes the request; assetBundle was already taken from it above.
        download.Dispose();
    }
}
