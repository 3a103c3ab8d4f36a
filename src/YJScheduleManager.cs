using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 定时器: calls back with its argument once the delay has passed.
/// </summary>
public class YJScheduleManager : YJManager
{
    public static YJScheduleManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void RunAfterTime(float delay, Action<object> callback, object args = null)
    {
        StartCoroutine(RunAfter(delay, callback, args));
    }

    IEnumerator RunAfter(float delay, Action<object> callback, object args)
    {
        yield return new WaitForSeconds(delay);
        callback(args);
    }
}
