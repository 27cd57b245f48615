/*
 * Loads game assets from Resources or from cached asset bundles, and keeps three static caches: a
 * least-recently-used list of bundles, hero prefabs by id, and pooled skill-effect instances by
 * name. Bundles enter through AddBundle, which unloads the least recently used one once the
 * fixed-size Queue is full. GetBundle, LoadAtBundle and LoadAtModule read bundles, and GetBundle
 * moves each hit to the front. Module and effect loaders build a path with AssetURI and fall back
 * to Resources.Load, logging a warning when nothing is found. UnloadAll wipes the bundle state and
 * the local asset folder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// 资源文件的载入和管理
/// </summary>
public class AssetManager
{
    public static MonoBehaviour CoroutineBehaviour;
    /// <summary>
    /// Hero prefab assets keyed by hero id. Entries are the loaded prefabs themselves, not
    /// instances, so RefreshAnimation changes what later Instantiate calls copy.
    /// </summary>
    public static Dictionary<string, GameObject> heroPrefabCaches = new Dictionary<string, GameObject>();
    /// <summary>
    /// Pool of spare skill-effect instances keyed by effect name; RecycleEffect fills it,
    /// LoadSkillEffect drains it and ClearEffectCaches destroys it.
    /// </summary>
    public static Dictionary<string, Queue<GameObject>> effectCaches = new Dictionary<string, Queue<GameObject>>();

    /// <summary>
    /// Bundle names ordered from most recently used at index 0 to least recently used at the end;
    /// null slots are free. Its length, Config.MapSize, caps how many bundles AddBundle keeps
    /// loaded.
    /// </summary>
    private static string[] Queue = new string[Config.MapSize];
    /// <summary>
    /// Loaded bundle requests by name, kept in step with Queue by AddBundle and UnloadAll.
    /// </summary>
    private static Dictionary<string, WWW> BundleMap = new Dictionary<string, WWW>();

    /// <summary>
    /// 剔除最长时间未访问的资源
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="www">Www.</param>
    public static void AddBundle(string name, WWW www)
    {
        // Only a new name shifts the order; replacing an existing entry leaves its position as it
        // was.
        if (!BundleMap.ContainsKey(name))
        {
            // The last slot holds the least recently used name, or null while the queue still has
            // room.
            string unloadName = Queue[Config.MapSize - 1];

            // Shift every entry down one slot, dropping the last. With MapSize 3 and Queue [A, B,
            // C], adding D gives [D, A, B] and C is unloaded.
            for (int i = Config.MapSize - 2; i >= 0; i--)
            {
                Queue[i + 1] = Queue[i];
            }

            Queue[0] = name;

            if (unloadName != null)
            {
                // The evicted bundle is unloaded and removed from BundleMap before the new entry
                // is added.
                UnloadBundle(unloadName, true);
            }
            BundleMap.Add(name, www);
        }
        else
        {
            BundleMap[name] = www;
        }
    }

    public static void UnloadBundle(string name, bool isRemove = true)
    {
        if (BundleMap.ContainsKey(name))
        {
            WWW www = BundleMap[name];
            if (www != null)
            {
                // Unload(false) frees the bundle's data but keeps assets already loaded from it
                // alive.
                www.assetBundle.Unload(false);
                www.Dispose();
                Logger.Log("Unload Bundle " + name + " Done.");
            }

            // With isRemove false the map entry is left for the caller to clear; the Queue slot is
            // left as it is either way.
            if (isRemove) BundleMap.Remove(name);
        }
    }

    /// <summary>
    /// 获取资源包，缓存优先
    /// </summary>
    /// <returns>The bundle.</returns>
    /// <param name="name">Name.</param>
    public static AssetBundle GetBundle(string name)
    {
        if (BundleMap.ContainsKey(name))
        {
            int index = 0;
            // Linear search for the name's slot. If the name isn't in Queue, index stays 0 and the
            // order below is unchanged.
            for (int i = 0; i < Config.MapSize; i++)
            {
                if (Queue[i] == name)
                {
                    index = i;
                    break;
                }

            }
            string fetched = Queue[index];

            // Move the entries in front of the hit down one slot and put the hit first. With [D,
            // A, B] and a fetch of B, index is 2 and the result is [B, D, A].
            for (int i = index - 1; i >= 0; i--)
            {
                Queue[i + 1] = Queue[i];
            }
            Queue[0] = fetched;

            return BundleMap[name].assetBundle;
        }
        // A bundle that isn't loaded gives null; GetBundle never loads anything itself.
        return null;
    }

    #region Default

    public static T Load<T>(string path) where T : UnityEngine.Object
    {
        return (T)Load(path, typeof(T));
    }

    /// <summary>
    /// Logs a warning and returns null when the path doesn't resolve or the asset isn't a
    /// GameObject.
    /// </summary>
    public static GameObject Load(string path)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            Logger.Log("Warning: Load Failed " + path);
        }
        return prefab;
    }

    public static UnityEngine.Object Load(string path, Type type)
    {
        UnityEngine.Object prefab = Resources.Load(path, type);
        if (prefab == null)
        {
            Logger.Log("Warning: Load Failed " + path);
        }
        return prefab;
    }

    #endregion

    #region Common

    public static GameObject LoadAtCommon(string name)
    {
        return LoadAtCommon(name, typeof(GameObject)) as GameObject;
    }

    public static UnityEngine.Object LoadAtCommon(string name, Type type)
    {
        // Resolves inside the "Common" module folder; LoadAtControls does the same with
        // "Controls".
        string path = AssetURI.GetModulePath("Common", name);
        return Load(path, type);
    }

    #endregion

    #region Controls

    public static GameObject LoadAtControls(string name)
    {
        return LoadAtControls(name, typeof(GameObject)) as GameObject;
    }

    public static UnityEngine.Object LoadAtControls(string name, Type type)
    {
        string path = AssetURI.GetModulePath("Controls", name);
        return Load(path, type);
    }

    #endregion

    public static Texture LoadTexture(string path)
    {
        return Load<Texture>(path);
    }


    /// <summary>
    /// 保存当前未使用的特效
    /// </summary>
    /// <param name="go"></param>
    public static void RecycleEffect(string name, GameObject go)
    {
        // The first recycle under a name creates its queue. An instance recycled twice is queued
        // twice.
        if (!effectCaches.ContainsKey(name))
        {
            effectCaches.Add(name, new Queue<GameObject>());
        }
        effectCaches[name].Enqueue(go);
    }

    /// <summary>
    /// Skill类别的特效，若effectCaches有可用特效则引用，否则实例化
    /// </summary>
    /// <returns></returns>
    public static GameObject LoadSkillEffect(string name)
    {
        // A pooled instance is reused first and returned as it was recycled, with no reset here.
        if (effectCaches.ContainsKey(name) && effectCaches[name].Count > 0)
        {
            return effectCaches[name].Dequeue();
        }

        string path = AssetURI.GetAnimationPath("Skill", name);
        GameObject prefab = Load(path);
        if (prefab == null) return null;

        // Only skill effects are instantiated here; the Buff and Other loaders below return the
        // prefab asset itself.
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        // Renamed from Unity's "(Clone)" name to the plain effect name.
        go.name = name;

        return go;
    }

    public static GameObject LoadBuffEffect(string name)
    {
        string path = AssetURI.GetAnimationPath("Buff", name);
        return Load(path);
    }

    public static GameObject LoadOtherEffect(string name)
    {
        string path = AssetURI.GetAnimationPath("Other", name);
        return Load(path);
    }

    public static GameObject LoadAtBundle(string name, string bundle)
    {
        return LoadAtBundle<GameObject>(name, bundle);
    }

    public static T LoadAtBundle<T>(string name, string bundle) where T : UnityEngine.Object
    {
        // Goes through GetBundle, so a hit also marks the bundle most recently used.
        AssetBundle ab = GetBundle(bundle);
        if (ab != null)
        {
            return ab.LoadAsset<T>(name);
        }
        return null;
    }

    /// <summary>
    /// local load
    /// </summary>
    /// <param name="name"></param>
    /// <param name="module"></param>
    /// <returns></returns>
    public static GameObject LoadAtModule(string name, string module)
    {
        return LoadAtModule<GameObject>(name, module);
    }

    /// <summary>
    /// local load
    /// </summary>
    /// <param name="name"></param>
    /// <param name="module"></param>
    /// <returns></returns>
    public static T LoadAtModule<T>(string name, string module) where T : UnityEngine.Object
    {
        if (BundleMap.ContainsKey(module))
        {
            // Bundles are looked up by bare asset name, so a path like "ui/icons/sword" becomes
            // "sword". Unlike LoadAtBundle, this doesn't touch the Queue order.
            string[] items = name.Split(new char[] { '/' });
            if (items.Length > 1)
            {
                name = items[items.Length - 1];
            }
            T res = BundleMap[module].assetBundle.LoadAsset<T>(name);
            if (res != null) return res;
        }

        // Reached when the module has no bundle or the bundle lacks the asset. After the bundle
        // branch has run, the path uses the shortened name.
        string path = AssetURI.GetModulePath(module, name);
        return Load<T>(path);
    }

    /// <summary>
    /// 加载模块
    /// </summary>
    /// <param name="name"></param>
    public static GameObject LoadModulePrefab(string name)
    {
        return Load<GameObject>(AssetURI.GetModulePath(name));
    }

    private static void LoadLocalModule(string name, EventHandler onComplete)
    {
        string path = AssetURI.GetModulePath(name);
        GameObject go = Load<GameObject>(path);
        // onComplete is skipped when the prefab isn't found, so the caller gets no call on
        // failure.
        if (go != null && onComplete != null)
        {
            onComplete(go);
        }
    }

    /// <summary>
    /// Returns only a cached prefab, refreshing its facing; an unknown id gives null without
    /// loading.
    /// </summary>
    public static GameObject GetHeroPrefabCache(string id, UIActionAnimation.Dire dire)
    {
        if (heroPrefabCaches.ContainsKey(id))
        {
            GameObject go = heroPrefabCaches[id];
            if (go != null)
            {
                RefreshAnimation(go, dire);
            }
            return go;
        }
        return null;
    }

    public static void LoadHeroPrefab(string id, EventHandler onComplete, UIActionAnimation.Dire dire = UIActionAnimation.Dire.RIGHTUP)
    {
        GameObject go = LoadLocalHeroPrefab(id, dire);
        // onComplete is called with null if the hero prefab couldn't be loaded.
        onComplete(go);
    }

    public static GameObject LoadLocalHeroPrefab(string id, UIActionAnimation.Dire dire)
    {
        GameObject prefab = null;
        if (heroPrefabCaches.ContainsKey(id))
        {
            prefab = heroPrefabCaches[id];
            // Unity reports a destroyed object as null, so a stale entry is dropped and the call
            // recurses once into the load branch.
            if (prefab != null)
            {
                RefreshAnimation(prefab, dire);
            }
            else
            {
                heroPrefabCaches.Remove(id);
                return LoadLocalHeroPrefab(id, dire);
            }
        }
        else
        {
            // Hero prefabs live under the "Hero" animation folder with a "p" prefix, so id "12"
            // loads "p12".
            prefab = Resources.Load<GameObject>(AssetURI.GetAnimationPath("Hero", "p" + id));
            if (prefab != null)
            {
                heroPrefabCaches.Add(id, prefab);
                RefreshAnimation(prefab, dire);
            }
        }
        return prefab;
    }

    public static void LoadRemoteHeroPrefab(string id, EventHandler onComplete, UIActionAnimation.Dire dire)
    {
        // Acts only on ids already in the cache; otherwise onComplete is never called.
        if (heroPrefabCaches.ContainsKey(id))
        {
            GameObject go = heroPrefabCaches[id];
            if (go == null)
            {
                heroPrefabCaches.Remove(id);
                LoadRemoteHeroPrefab(id, onComplete, dire);
            }
            else if (onComplete != null)
            {
                RefreshAnimation(go, dire);
                onComplete(go);
            }
        }
    }

    private static void RefreshAnimation(GameObject prefab, UIActionAnimation.Dire dire)
    {
        // Sets the facing on the prefab's own UIActionAnimation. The stand-animation prefix is the
        // direction string for the enum's integer value followed by "stand_".
        UIActionAnimation anim = prefab.GetComponent<UIActionAnimation>();

        anim.dire = dire;
        anim.prefix = AnimationConfig.DIRE_STR[(int)dire] + "stand_";
    }

    public static void ClearHeroCaches()
    {
        if (heroPrefabCaches != null)
        {
            // Drops references only; the prefab assets are not destroyed.
            heroPrefabCaches.Clear();
        }
    }

    public static void ClearEffectCaches()
    {
        if (effectCaches != null)
        {
            foreach (Queue<GameObject> item in effectCaches.Values)
            {
                while (item.Count > 0)
                {
                    // Destroys each pooled instance before the dictionary is cleared.
                    GameObject.Destroy(item.Dequeue());
                }
                item.Clear();
            }
            effectCaches.Clear();
        }
    }

    public static void UnloadUnsed()
    {
        // UnloadUnusedAssets frees assets that are no longer referenced, then GC.Collect reclaims
        // managed memory.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// 清空资源缓存
    /// </summary>
    public static void UnloadAll(bool unloadAllLoadedObjects = false)
    {
        //删除已缓存的资源文件
        string folder = AssetURI.localAssetPath;
        // Deletes the downloaded asset folder and everything in it.
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }

        foreach (string item in BundleMap.Keys)
        {
            // Passing false keeps entries in place while BundleMap.Keys is being enumerated,
            // because removing keys during the loop would throw; the map is cleared afterwards
            // instead.
            UnloadBundle(item, false);
        }
        BundleMap.Clear();
        // Resets every Queue slot to null so that AddBundle treats all slots as free.
        Array.Clear(Queue, 0, Queue.Length);

        UnloadUnsed();
    }
}
