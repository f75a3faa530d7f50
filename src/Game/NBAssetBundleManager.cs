// Loads assets from the bundles under Application.streamingAssetsPath, keeping each bundle loaded once.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NBLoadedAssetBundle
{
    public AssetBundle m_AssetBundle;

    public NBLoadedAssetBundle(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
    }
}

public class NBLoadAssetFromAssetBundle
{
    /// <summary>
    /// LoadAssetAsync always passes true.
    /// </summary>
    private readonly bool done;

    // The bundle is read at once, so the request is done when it is made.
    public NBLoadAssetFromAssetBundle(bool done)
    {
        this.done = done;
    }

    public bool IsDone()
    {
        return done;
    }
}

public class NBAssetBundleManager : MonoBehaviourSingleton<NBAssetBundleManager>
{
    private readonly Dictionary<string, NBLoadedAssetBundle> bundles = new Dictionary<string, NBLoadedAssetBundle>();

    public T LoadAsset<T>(string bundleName, string assetName) where T : Object
    {
        var entry = LoadBundle(bundleName);
        // Null when the bundle cannot be loaded.
        return entry == null ? null : entry.m_AssetBundle.LoadAsset<T>(assetName);
    }

    // "Folder/Name" is asset Name of bundle "folder"; a bare name is a Resources path.
    public T LoadAsset<T>(string path) where T : Object
    {
        int slash = path.IndexOf('/');
        if (slash < 0)
        {
            return Resources.Load<T>(path);
        }
        // Only the first slash splits: "UI/Panels/Setting" is asset "Panels/Setting" of bundle
        // "ui".
        return LoadAsset<T>(path.Substring(0, slash).ToLowerInvariant(), path.Substring(slash + 1));
    }

    public NBLoadAssetFromAssetBundle LoadAssetAsync(string bundleName, string assetName)
    {
        LoadBundle(bundleName);
        // Loads the bundle at once but not the asset, and reports done even when the bundle is
        // missing.
        return new NBLoadAssetFromAssetBundle(true);
    }

    public NBLoadedAssetBundle GetLoadedAssetBundle(string bundleName)
    {
        NBLoadedAssetBundle entry;
        // An entry whose bundle compares null, such as an unloaded one, counts as absent, so
        // LoadBundle loads it again and overwrites the entry.
        return bundles.TryGetValue(bundleName, out entry) && entry.m_AssetBundle != null ? entry : null;
    }

    private NBLoadedAssetBundle LoadBundle(string bundleName)
    {
        var entry = GetLoadedAssetBundle(bundleName);
        if (entry != null)
        {
            return entry;
        }
        string path = Path.Combine(Application.streamingAssetsPath, bundleName);
        // A missing path gives null instead of reaching AssetBundle.LoadFromFile.
        if (!Directory.Exists(path) && !File.Exists(path))
        {
            return null;
        }
        var assetBundle = AssetBundle.LoadFromFile(path);
        if (assetBundle == null)
        {
            return null;
        }
        entry = new NBLoadedAssetBundle(assetBundle);
        // Cached under the name as given. The path overload lowercases it and the two-argument one
        // does not, so "UI" and "ui" would load separately.
        bundles[bundleName] = entry;
        return entry;
    }
}
