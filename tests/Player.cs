using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player for each test: no objects, empty player preferences, the printed lines kept.</summary>
public abstract class PlayerTest : IDisposable
{
    protected readonly List<string> Printed = new List<string>();
    protected readonly Phone Phone = new Phone();

    protected PlayerTest()
    {
        Host.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.DeleteAll();
        Host.Output = line => { lock (Printed) Printed.Add(line); };
        Phone.Attach();
        Scenes.Register();
    }

    /// <summary>Starts the game as the player does and waits until the loading bar has closed.</summary>
    protected void StartGame()
    {
        Host.LoadScene("init");
        Assert.True(Host.RunUntil(() => ChapterSelection.Instance != null && PlayPanel.Instance != null
            && !Host.Find("YQMessageReceiver/LoadingPanel/Content").activeSelf, 10));
    }

    protected bool WasPrinted(string text)
    {
        lock (Printed) return Printed.Exists(l => l.Contains(text));
    }

    public virtual void Dispose()
    {
        if (LetterDetection.Instance != null) LetterDetection.Instance.ExitThreadAndStopCam();
        Host.Reset();
        Host.Output = Console.WriteLine;
    }
}
