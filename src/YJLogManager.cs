/*
 * Collects error, assert and exception messages from Unity's log stream while the component is
 * enabled. Each message is stored with its stack trace in a static list shared by all instances.
 * LogDebug writes a normal log line wrapped in a rich-text color tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
/// <summary>
/// 日志管理工具
/// </summary>
public class YJLogManager : YJManager
{
    static List<string> waitReportLogs = new List<string>();
    public static YJLogManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        StartCoroutine(ReportLog());
    }

    IEnumerator ReportLog()
    {
        while (true)
        {
            yield return new WaitForSeconds(5f);
        }
    }

    void OnEnable()
    {
        Application.logMessageReceived += Handler;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= Handler;
    }

    void Handler(string message, string stackTrace, LogType type)
    {
        // Exceptions raised while queueing are discarded so that they never escape into Unity's
        // log callback.
        try
        {
            if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception)
            {
                EnqueueReport(message, stackTrace);
            }
        }
        catch (System.Exception)
        {
        }
    }

    void EnqueueReport(string message, string stackTrace)
    {
        string data = string.Format("Message:{0}. StackTrace:{1}", message, stackTrace);
        waitReportLogs.Add(data);
    }

    public void LogDebug(string log, string color)
    {
        // color is inserted as given, for example "red" or "#ff0000".
        Debug.Log(string.Format("<color={0}>{1}</color>", color, log));
    }
}
