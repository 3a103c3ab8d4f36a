/*
 * Routes UI clicks by the sender's full path: OnClick stores one callback and argument per path,
 * and HandleClick runs that callback and then every listener registered for all clicks. An
 * optional allow list, when not empty, blocks clicks on any other path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class YJUIEventManager : YJManager
{
    public static YJUIEventManager Instance { get; private set; }

    Dictionary<string, Action<object>> callbacks = new Dictionary<string, Action<object>>();
    Dictionary<string, object> callbackArgs = new Dictionary<string, object>();

    private event Action<object> UiClickedPostEvents;
    List<string> allowedClicks = new List<string>();

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    //Register local callback
    public void RegisterUiClickedEvent(Action<object>callback)
    {
        UiClickedPostEvents += callback;
    }

    public void UnregisterUiClickedEvent(Action<object> callback)
    {
        UiClickedPostEvents -= callback;
    }

    //Allow clicks
    public void AllowPartialClicks(List<string>clicks)
    {
        // Keeps the caller's list itself, so later changes to it change which paths pass.
        allowedClicks = clicks;
    }

    public void AllowAllClicks()
    {
        // An empty list means no filter.
        allowedClicks = new List<string>();
    }

    //Set Callback and args
    public void OnClick(string fullPath,Action<object>callback,object args)
    {
        // A later call for the same path replaces both the callback and its argument.
        callbacks[fullPath] = callback;
        callbackArgs[fullPath] = args;
    }

    //Handle Clicked
    public void HandleClick(YJUIEventSender evtSender)
    {
        string fullPath = evtSender.FullPath;

        if (string.IsNullOrEmpty(fullPath))
        {
            return;
        }

        //If not allow click
        if (allowedClicks.Count != 0 && !allowedClicks.Contains(fullPath))
        {
            return;
        }

        Action<object> callback = null;
        object args = null;

        callbacks.TryGetValue(fullPath,out callback);
        callbackArgs.TryGetValue(fullPath, out args);

        if (callback != null)
        {
            Debug.Log("测试委托:" + callback);
            callback(args);
        }
        if (UiClickedPostEvents != null)
        {
            Debug.Log("测试点击事件:" + UiClickedPostEvents);
            // General listeners get the sender itself, not the stored argument, and run even when
            // no path callback exists.
            UiClickedPostEvents(evtSender);
        }
    }

    public void Unregister(YJUIEventSender evtSender)
    {
        string fullPath = evtSender.FullPath;

        if (string.IsNullOrEmpty(fullPath))
        {
            return;
        }

        // General listeners registered for all clicks are left in place.
        callbacks.Remove(fullPath);
        callbackArgs.Remove(fullPath);
    }
}
