/*
 * Base for UI panels: Awake starts the InitChildren coroutine that subclasses override, and
 * helpers reach children by relative path to wire buttons, set text and switch visibility or
 * interactivity. Button wiring attaches a YJUIEventSender and registers the callback with
 * YJUIEventManager under the child's full path. Static Create* methods have YJUIManager build a
 * prefab asynchronously under one UI layer's root.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public abstract class YJPanel : YJBehaviour
{
    [HideInInspector]
    public bool Inited = false;
    protected float Progress = 0f;
    protected YJPanel() { }
    protected override void Awake()
    {
        base.Awake();
        // This runs as a coroutine, so an override can yield across frames and setup may finish
        // after Awake returns.
        StartCoroutine(InitChildren());
    }

    //for animation
    public virtual float GetProgress()
    {
        return Progress;
    }
    protected virtual IEnumerator InitChildren()
    {
        yield break;
    }
    public virtual void SetButtonCallback(string childName, Action<object> cb, object args)
    {
        // Find takes a path relative to this panel, such as "Top/Close". A miss is logged with
        // this panel's full path and nothing is registered.
        Transform t = transform.Find(childName);
        if (t == null)
        {
            Debug.LogError("no child when set button callback:" + childName + ",of:" + YJPathHelper.GetFullPath(transform));
            return;
        }
        SetButtonCallback(t, cb, args);
    }
    public virtual void SetButtonCallback(Transform child, Action<object> cb, object args)
    {
        // Adding the sender is what hooks the Button or Toggle events, and an existing sender is
        // reused so its listener is not added a second time.
        YJUIEventSender hp = child.gameObject.GetComponent<YJUIEventSender>();
        if (hp == null)
        {
            //add
            child.gameObject.AddComponent<YJUIEventSender>();
        }
        // The key is the child's full path, the same value YJUIEventSender.FullPath gives when it
        // reports a click.
        YJUIEventManager.Instance.OnClick(YJPathHelper.GetFullPath(child), cb, args);
    }
    public virtual void SetText(string childName, string txt)
    {
        Transform t = transform.Find(childName);
        if (t == null)
        {
            Debug.LogError("no child when set text:" + childName + "," + YJPathHelper.GetFullPath(transform));
            return;
        }
        // The child must have a Text component, because the not-found check covers only the child
        // itself.
        Text lab = t.gameObject.GetComponent<Text>();
        lab.text = txt;
    }
    public virtual Transform GetChild(string childName)
    {
        return transform.Find(childName);
    }
    public virtual void ActiveChildren(bool act, params string[] children)
    {
        if (children == null || children.Length < 1)
        {
            return;
        }
        foreach (string c in children)
        {
            Transform t = transform.Find(c);
            if (t == null)
            {
                continue;
            }
            t.gameObject.SetActive(act);
        }
    }
    public virtual void ActiveChildren(bool act, params Transform[] children)
    {
        if (children == null || children.Length < 1)
        {
            return;
        }
        foreach (Transform t in children)
        {
            if (t == null)
            {
                continue;
            }
            t.gameObject.SetActive(act);
        }
    }
    public virtual void SetButtonInteract(bool interact, params string[] children)
    {
        if (children == null || children.Length < 1)
        {
            return;
        }
        foreach (string c in children)
        {
            Transform t = transform.Find(c);
            if (t == null)
            {
                continue;
            }
            // Each child that is found must carry a Button; names with no child are skipped.
            t.GetComponent<Button>().interactable = interact;
        }
    }
    public override void Clear()
    {
        // Destroy takes effect at the end of the frame, so the rename stops lookups by the old
        // name from matching this panel in the meantime.
        name = "__destroyed__";
        Destroy(gameObject);
        base.Clear();
    }
    public void Topmost()
    {
        // As the last sibling it draws after its siblings, so it appears in front within the same
        // parent.
        transform.SetAsLastSibling();
    }
    //加载预制类的几个函数
    public static void CreateHudPanel(string prefab, Action<GameObject, object> callback, object args)
    {
        // The four Create* methods differ only in which YJUIType root becomes the parent; the
        // callback receives the created object and args.
        Transform parent = YJUIManager.Instance.GetUIRoot(YJUIType.Hud);
        YJUIManager.Instance.CreateUIAsync(prefab, parent, callback, args);
    }
    public static void CreateNormalPanel(string prefab, Action<GameObject, object> callback, object args)
    {
        Transform parent = YJUIManager.Instance.GetUIRoot(YJUIType.Normal);
        YJUIManager.Instance.CreateUIAsync(prefab, parent, callback, args);
    }
    public static void CreateCoverPanel(string prefab, Action<GameObject, object> callback, object args)
    {
        Transform parent = YJUIManager.Instance.GetUIRoot(YJUIType.Cover);
        YJUIManager.Instance.CreateUIAsync(prefab, parent, callback, args);
    }
    public static void CreateOverlayPanel(string prefab, Action<GameObject, object> callback, object args)
    {
        Transform parent = YJUIManager.Instance.GetUIRoot(YJUIType.Overlay);
        YJUIManager.Instance.CreateUIAsync(prefab, parent, callback, args);
    }
}
