using UnityEngine;
using System;
using System.Collections.Generic;

public enum YJUIType
{
    Hud,
    Normal,
    Cover,
    Overlay
}

/// <summary>
/// UI管理器: one root per YJUIType under the object named Canvas, later roots drawn above earlier ones.
/// </summary>
public class YJUIManager : YJManager
{
    public static YJUIManager Instance { get; private set; }

    Dictionary<YJUIType, Transform> uiRoots = new Dictionary<YJUIType, Transform>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        Transform canvas = new GameObject("Canvas").transform;
        foreach (YJUIType type in Enum.GetValues(typeof(YJUIType)))
        {
            GameObject root = new GameObject(type.ToString());
            root.transform.SetParent(canvas, false);
            uiRoots[type] = root.transform;
        }
    }

    public Transform GetUIRoot(YJUIType type)
    {
        return uiRoots[type];
    }

    /// <summary>
    /// Loads the prefab, instantiates it under parent, then calls back with the new object and args.
    /// </summary>
    public void CreateUIAsync(string prefab, Transform parent, Action<GameObject, object> callback, object args)
    {
        YJAssetManager.Instance.LoadAsync(prefab, (asset, a) =>
        {
            GameObject go = (GameObject)Instantiate(asset, parent);
            if (callback != null)
            {
                callback(go, a);
            }
        }, args);
    }
}
