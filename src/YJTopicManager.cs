/*
 * Publish and subscribe hub keyed by topic string: handlers are stored per topic and called in
 * subscription order when that topic is published, each receiving the published object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class YJTopicManager : YJManager
{
    public static YJTopicManager Instance { get; private set; }

    Dictionary<string, List<Action<object>>> handlerTable = new Dictionary<string, List<Action<object>>>();

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public override void Clear()
    {
        base.Clear();
        handlerTable.Clear();
    }

    /// <summary>
    /// Creates and stores an empty list on a miss, so Unsubscribe and Publish on an unknown topic
    /// also add an entry.
    /// </summary>
    List<Action<object>> EnsureGetHandlers(string topic)
    {
        List<Action<object>> handlers = null;
        this.handlerTable.TryGetValue(topic, out handlers);
        if (handlers != null)
        {
            return handlers;
        }
        handlers = new List<Action<object>>();
        this.handlerTable[topic] = handlers;
        return handlers;
    }

    public void Subscribe(string topic, Action<object> handler)
    {
        if (string.IsNullOrEmpty(topic))
        {
            Debug.LogError("subscribe empty topic");
            return;
        }
        var handlers = EnsureGetHandlers(topic);
        // Duplicates are kept, so a handler added twice runs twice per publish and needs two
        // Unsubscribe calls to go.
        handlers.Add(handler);
    }

    public void Unsubscribe(string topic, Action<object> handler)
    {
        var handlers = EnsureGetHandlers(topic);
        handlers.Remove(handler);
    }

    public void Publish(string topic, object args)
    {
        var handlers = EnsureGetHandlers(topic);
        // A copy is walked, so a handler may subscribe or unsubscribe on this topic meanwhile.
        foreach (var handler in handlers.ToArray())
        {
            try
            {
                handler(args);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    /// <summary>
    /// Drops every handler for the topic at once.
    /// </summary>
    public void Cancel(string topic)
    {
        this.handlerTable.Remove(topic);
    }
}
