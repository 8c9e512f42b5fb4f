/*
 * Caches Unity objects in one static dictionary keyed by string and fills it from three sources:
 * Resources loads, sprites taken from an asset bundle, and sprites downloaded from a URL. Both
 * Load overloads try to fill a missing key first, then log the key and return null if it is still
 * absent. SetBundle stores bundle sprites under the same path-and-name keys that the two-argument
 * Load builds, so later loads of those names come from the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ResourceCache : SSingleton<ResourceCache>
{
    /// <summary>
    /// Keys ignore the requested type, so a path cached as one type yields null through the as cast
    /// when read as an incompatible T.
    /// </summary>
    private static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();
    public delegate void OnDownloadComplete(Sprite sprite);

    public static T Load<T>(string path) where T : Object
    {
        if (!resourceCache.ContainsKey(path))
        {
            // A missing resource is not cached, so the warning below is given.
            T resource = Resources.Load<T>(path);
            if (resource != null)
                resourceCache[path] = resource;
        }

        if (!resourceCache.ContainsKey(path))
        {
            Debug.LogWarning(path);
            return null;
        }
        return resourceCache[path] as T;
    }

    public static T Load<T>(string path, string name) where T : Object
    {
        string key = string.Format("{0}/{1}", path, name);

        if (!resourceCache.ContainsKey(key))
        {
            // A miss loads the whole folder and caches every asset in it, so other names from that
            // folder are hits later; a name not in the folder stays uncached and loads the folder
            // again on each call.
            T[] objs = Resources.LoadAll<T>(path);

            foreach (Object obj in objs)
            {
                resourceCache[string.Format("{0}/{1}", path, obj.name)] = obj;
            }
        }

        if (!resourceCache.ContainsKey(key))
        {
            Debug.LogWarning(key);
            return null;
        }
        return resourceCache[key] as T;
    }

    public static void DownloadSprite(string url, OnDownloadComplete callback)
    {
        // A cached URL answers the callback at once, before this method returns; otherwise the
        // callback runs when the coroutine finishes.
        if (!resourceCache.ContainsKey(url))
        {
            Instance.StartCoroutine(AsyncDownload(url, callback));
        }
        else
        {
            if (callback != null)
            {
                callback(resourceCache[url] as Sprite);
            }
        }
    }

    public static void SetBundle(AssetBundle bundle)
    {
        string key = string.Empty;
        string name = string.Empty;

        Object[] assets = bundle.LoadAllAssets(typeof(Sprite));

        for (int i = 0, length = assets.Length; i < length; ++i)
        {
            name = assets[i].name;
            Debug.Log(name);

            // "Real" is tested first, so a name holding both words goes under Real; for "Girl_01"
            // the second branch gives the key "Sprites/Girls/Girl01/Girl_01". Names with neither
            // word are skipped.
            if (name.Contains("Real"))
            {
                key = string.Format("Sprites/Girls/Real/{0}", name);
                resourceCache[key] = assets[i] as Sprite;
            }
            else if (name.Contains("Girl"))
            {
                key = string.Format("Sprites/Girls/{0}/{1}", name.Replace("_", string.Empty), name);
                resourceCache[key] = assets[i] as Sprite;
            }
        }
    }

    private static IEnumerator AsyncDownload(string url, OnDownloadComplete callback)
    {
        WWW www = new WWW(url);
        yield return www;

        // A failed download gives null and is not cached, so a later call downloads it again.
        Sprite sprite = string.IsNullOrEmpty(www.error) ? Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f) : null;

        // Two downloads of one URL can overlap, so the key may already be present when this one
        // finishes, and Add would throw on that duplicate.
        if (sprite != null && resourceCache.ContainsKey(url))
        {
            resourceCache[url] = sprite;
        }
        else if (sprite != null)
        {
            resourceCache.Add(url, sprite);
        }

        www.Dispose();
        www = null;

        if (callback != null)
        {
            callback(sprite);
        }
    }
}
