/*
 * Loads assets from Unity's Resources folders, either at once through Load or over several frames
 * through LoadAsync. LoadAsync runs the AsyncLoad coroutine on the shared Instance, which is set
 * in Awake. Both routes pass the given name through YJPathHelper.StripExt before the lookup, and
 * both log an error when nothing is found.
 */
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// 资源管理器
/// </summary>
public class YJAssetManager : YJManager
{
    public static YJAssetManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    IEnumerator AsyncLoad(string prefab, Action<Object, object> callback, object args)
    {
        string path = YJPathHelper.StripExt(prefab);
        
        // The coroutine resumes only after the request has finished, so resRequest.asset is final
        // when it is read.
        ResourceRequest resRequest = Resources.LoadAsync(path);
        yield return resRequest;
        Object oAsset = resRequest.asset;

        // The callback is invoked only when both the callback and the loaded asset are non-null;
        // every other case is only logged.
        if (callback == null)
        {
            Debug.LogError("bad async asset callback:" + path);
            yield break;
        }
        if (oAsset == null)
        {
            Debug.LogError("bad async asset:" + path);
            yield break;
        }
        callback(oAsset, args);
    }

    Object SyncLoad(string prefab)
    {
        string path = YJPathHelper.StripExt(prefab);
        
        Object oAsset = Resources.Load(path);

        if (oAsset == null)
        {
            Debug.LogError("bad sync asset:" + path);
            return null;
        }
        return oAsset;
    }

    public void LoadAsync(string prefab, Action<Object, object> callback, object args)
    {
        // Instance is set in Awake, so a call made before any YJAssetManager has awoken is logged
        // and dropped.
        if (Instance == null)
        {
            Debug.LogError("asset manager has not inited" + prefab);
            return;
        }
        Instance.StartCoroutine(Instance.AsyncLoad(prefab, callback, args));
    }

    public Object Load(string prefab)
    {
        return SyncLoad(prefab);
    }
}
