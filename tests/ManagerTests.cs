/*
 * Tests the managers one at a time on the engine the constructor creates. xUnit builds a new
 * instance of the class for each test, so each test gets its own YJEngine. Results are read from
 * the console lines gathered in Printed, from AudioSource counts and from Unity's destroyed-object
 * checks. Host advances time between steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The audio, save, data, pool, effect, asset and log managers, as YJEngine creates them.</summary>
public class ManagerTests : PlayerTest
{
    const string Effect = "Tests/Effect";

    public ManagerTests()
    {
        new GameObject("YJEngine").AddComponent<YJEngine>();
    }

    int Count(string line)
    {
        lock (Printed) return Printed.Count(l => l == line);
    }

    static int Sources()
    {
        // Each playing clip has its own AudioSource on the audio manager, and a finished one is
        // removed, so this counts the clips still playing.
        return YJAudioManager.Instance.GetComponents<AudioSource>().Length;
    }

    [Fact]
    public void PlayOnceDropsOverlapsBeyondItsLimitUntilAClipEnds()
    {
        // Three overlapping plays are made with a limit of 2. Only two start; the third is dropped
        // rather than queued, since the print count stays 2 after three more frames.
        for (int i = 0; i < 3; i++) YJAudioManager.Instance.PlayOnce("Sounds/En/apple.wav", 2);
        Assert.True(Host.RunUntil(() => Sources() == 2, 1));
        Host.RunFrames(3);
        Assert.Equal(2, Count("Audio: apple"));

        Assert.True(Host.RunUntil(() => Sources() == 0, 2));
        YJAudioManager.Instance.PlayOnce("Sounds/En/apple.wav", 2);
        Assert.True(Host.RunUntil(() => Count("Audio: apple") == 3, 1));
    }

    [Fact]
    public void LoopPlaysOnAndDurationEndsAtItsTime()
    {
        YJAudioManager.Instance.PlayLoop("Sounds/En/ball.wav");
        // PlayDuration stops its clip after 0.5 s, which leaves the looping ball as the only
        // source.
        YJAudioManager.Instance.PlayDuration("Sounds/En/apple.wav", 0.5f, false);
        Assert.True(Host.RunUntil(() => Sources() == 2, 1));
        float start = Time.time;
        Assert.True(WasPrinted("Audio: ball (loop)"));
        Assert.True(WasPrinted("Audio: apple"));

        Assert.True(Host.RunUntil(() => Sources() == 1, 2));
        Assert.True(Time.time - start >= 0.49f);
        var left = YJAudioManager.Instance.GetComponent<AudioSource>();
        Assert.Equal("ball", left.clip.name);
        Assert.True(left.loop);
    }

    [Fact]
    public void LettersAndWordPlayOneAfterAnotherThenCallBack()
    {
        bool done = false;
        var paths = new List<string> { "Sounds/En/Letters/A", "Sounds/En/Letters/B", "Sounds/En/apple" };
        float start = Time.time;
        YJAudioManager.Instance.PlayLettersAndWord(paths, null, () => done = true);
        // Each clip is 0.2 s long and starts when the ones before it have ended.
        for (int i = 0; i < 3; i++)
        {
            string line = "Audio: " + new[] { "A", "B", "apple" }[i];
            Assert.True(Host.RunUntil(() => WasPrinted(line), 2));
            // Clip i starts no earlier than 0.2 × i s after the call, with 0.5 s allowed for
            // frames. For example, apple starts between 0.4 and 0.9 s.
            Assert.InRange(Time.time - start, 0.2f * i, 0.2f * i + 0.5f);
            Assert.False(done);
        }
        Assert.True(Host.RunUntil(() => done, 2));
        // The callback fires only after the third clip ends, at least 3 × 0.2 = 0.6 s after the
        // call.
        Assert.InRange(Time.time - start, 0.6f, 1.1f);
        lock (Printed) Assert.Equal(new[] { "Audio: A", "Audio: B", "Audio: apple" }, Printed.Where(l => l.StartsWith("Audio:")));
        Host.RunFrames(1);
        Assert.Equal(0, Sources());
    }

    [Fact]
    public void SaveRoundTripsIntFloatAndStringAndRefusesOtherTypes()
    {
        var save = YJSaveManager.Instance;
        save.Set("i", 7);
        save.Set("f", 2.5f);
        save.Set("s", "字");
        // Only int, float and string are stored. A bool is refused with an error and no key is
        // written.
        save.Set("b", true);
        Assert.Equal(7, save.Get<int>("i"));
        Assert.Equal(2.5f, save.Get<float>("f"));
        Assert.Equal("字", save.Get<string>("s"));
        Assert.False(save.HasKey("b"));
        Assert.True(WasPrinted("Error: unsupport save type when set:System.Boolean"));
        // Reading as bool fails the same way even for an existing int key, and it returns false,
        // the type's default.
        Assert.False(save.Get<bool>("i"));
        Assert.True(WasPrinted("Error: unsupport save type when get:System.Boolean"));

        save.DeleteKey("i");
        Assert.False(save.HasKey("i"));
        Assert.Equal(0, save.Get<int>("i"));
        Assert.True(save.HasKey("f"));
        save.DeleteAll();
        Assert.False(save.HasKey("f") || save.HasKey("s"));
    }

    [Fact]
    public void DataTableKeysDropTypeSuffixesAndGettersGiveValuesOrErrorValues()
    {
        var data = YJDataManager.Instance;
        var row = data.GetRow("Probe", "a");
        Assert.Equal(new[] { "id", "n", "f", "s", "l", "d" }, row.Keys);
        Assert.Null(data.GetRow("Probe", "b")["s"]);
        Assert.Equal(2, data.GetWholeTable("Probe").Count);

        Assert.Equal(3, data.GetInt("Probe", "a", "n"));
        Assert.Equal(1.5f, data.GetFloat("Probe", "a", "f"));
        Assert.Equal("x", data.GetString("Probe", "a", "s"));
        // Lists and dicts keep MiniJSON's types, so whole numbers come back as long: 1L and 2L.
        Assert.Equal(new object[] { 1L, "y" }, data.GetList("Probe", "a", "l"));
        Assert.Equal(2L, data.GetDict("Probe", "a", "d")["k"]);
        // These cells of row b give 0 or null with no error, as the assert below checks.
        Assert.Equal(0, data.GetInt("Probe", "b", "f"));
        Assert.Null(data.GetList("Probe", "b", "l"));
        Assert.DoesNotContain(Printed, l => l.StartsWith("Error:"));

        // Other bad reads give an error value instead: int.MinValue, float.MinValue, "" or null.
        // Each one logs an error naming the getter with its arguments joined by commas.
        Assert.Equal(int.MinValue, data.GetInt("Probe", "b", "n"));
        Assert.Equal(float.MinValue, data.GetFloat("Probe", "b", "n"));
        Assert.Equal("", data.GetString("Probe", "b", "s"));
        Assert.Null(data.GetList("Probe", "a", "s"));
        Assert.Null(data.GetDict("Probe", "a", "s"));
        foreach (var getter in new[] { "GetInt,Probe,b,n", "GetFloat,Probe,b,n", "GetString,Probe,b,s", "GetList,Probe,a,s", "GetDict,Probe,a,s" })
            Assert.True(WasPrinted("Error: table error when " + getter));

        // A missing row or table gives null. Here the message joins the method name straight to
        // its arguments, with no comma after it.
        Assert.Null(data.GetRow("Probe", "c"));
        Assert.Null(data.GetWholeTable("None"));
        Assert.True(WasPrinted("Error: table error when GetRowProbe,c"));
        Assert.True(WasPrinted("Error: table error when GetWholeTableNone"));
    }

    [Fact]
    public void PoolKeepsUpToItsCapForItsLifetime()
    {
        var pool = YJPoolManager.Instance;
        var a = pool.Get(Effect);
        var b = pool.Get(Effect);
        var c = pool.Get(Effect);
        Assert.Equal("Effect(Clone)", a.name);
        pool.Put(Effect, a, 0.4f, 2);
        pool.Put(Effect, b, 0.4f, 2);
        // The cap is 2, so this third Put destroys c instead of keeping it.
        pool.Put(Effect, c, 0.4f, 2);
        // Destroy takes effect at the end of the frame, and Unity's == reports a destroyed object
        // as null; hence c == null rather than Assert.Null.
        Host.RunFrames(1);
        Assert.True(c == null);
        Assert.False(a.gameObject.activeSelf);
        Assert.Equal(pool.transform, b.parent);

        // Get hands back the oldest pooled instance, a, and activates it again.
        Assert.Same(a, pool.Get(Effect));
        Assert.True(a.gameObject.activeSelf);
        // Each Put's lifetime destroys the oldest one still pooled.
        Host.RunSeconds(0.5f);
        Assert.True(b == null);
        Assert.True(a != null);
        // b was destroyed by its lifetime and a was taken out, so the pool is empty and Get
        // creates a new instance.
        Assert.NotSame(a, pool.Get(Effect));
    }

    [Fact]
    public void PooledEffectPlaysAtItsPlaceAndReturnsToThePool()
    {
        var parent = new GameObject("Parent").transform;
        parent.localPosition = new Vector3(1, 2, 0);
        var fx = YJEffectManager.Instance.PlayEffectFromPool(Effect, parent, new Vector3(1, 0, 0), Quaternion.identity, 0.2f, true);
        Assert.Equal(parent, fx.transform.parent);
        // A local offset of (1,0,0) under a parent at (1,2,0) gives the world position (2,2,0).
        Assert.Equal(new Vector3(2, 2, 0), fx.transform.position);
        Assert.True(fx.activeSelf);

        Assert.True(Host.RunUntil(() => !fx.activeSelf, 2));
        Assert.Equal(YJPoolManager.Instance.transform, fx.transform.parent);
        Assert.Same(fx, YJEffectManager.Instance.PlayEffectFromPool(Effect, parent, Vector3.zero, Quaternion.identity, 0));
        Assert.True(fx.activeSelf);
        // A recycle time of 0 logs this error, but the same pooled object is still handed out and
        // activated.
        Assert.True(WasPrinted("Error: effect pool recycle time < 0" + Effect));
    }

    [Fact]
    public void CreatedEffectsStandAtTheirPlaceForTheirDuration()
    {
        var place = new GameObject("Place").transform;
        place.localPosition = new Vector3(3, 4, 0);
        place.eulerAngles = new Vector3(0, 0, 90);
        var effects = YJEffectManager.Instance;
        var at = effects.CreateToLocation(place, Effect, 0.2f);
        var child = effects.CreateToParent(place, Effect, 0.8f);
        var kept = effects.CreateToLocation(place, Effect);

        Assert.Null(at.transform.parent);
        Assert.Equal(place.position, at.transform.position);
        // CreateToLocation copies the place's world position and rotation without parenting.
        // CreateToParent parents the effect at the same spot but leaves its rotation at zero.
        Assert.Equal(place.eulerAngles, at.transform.eulerAngles);
        Assert.Equal(place, child.transform.parent);
        Assert.Equal(place.position, child.transform.position);
        Assert.Equal(Vector3.zero, child.transform.eulerAngles);

        // Each effect is destroyed after its duration, 0.2 s and 0.8 s here, while the one created
        // without a duration stays.
        Assert.True(Host.RunUntil(() => at == null, 1));
        Assert.True(child != null);
        Assert.True(Host.RunUntil(() => child == null, 2));
        Host.RunSeconds(0.2f);
        Assert.True(kept != null);

        Assert.Null(effects.CreateToParent(place, "Tests/None", 1));
        Assert.Null(effects.CreateToLocation(place, "Tests/None", 1));
        Assert.True(WasPrinted("Error: bad effect _path when create to parent:Tests/None"));
        Assert.True(WasPrinted("Error: bad effect _path when create to location:Tests/None"));
    }

    [Fact]
    public void AssetsCallBackFoundOnesAndLogMissingOnes()
    {
        var got = new List<string>();
        YJAssetManager.Instance.LoadAsync("Sounds/En/apple.wav", (a, args) => got.Add(a.name + args), "!");
        YJAssetManager.Instance.LoadAsync("Sounds/En/none.wav", (a, args) => got.Add("none"), null);
        // The callback receives the loaded asset and the extra argument, so "apple" + "!" is
        // recorded. A missing asset logs an error with its extension stripped and never calls
        // back.
        Host.RunFrames(3);
        Assert.Equal(new[] { "apple!" }, got);
        Assert.True(WasPrinted("Error: bad async asset:Sounds/En/none"));

        Assert.Null(YJAssetManager.Instance.Load("Tests/None.prefab"));
        Assert.True(WasPrinted("Error: bad sync asset:Tests/None"));
        Assert.Null(YJPoolManager.Instance.Get("Tests/None"));
        Assert.True(WasPrinted("Error: bad asset _path:Tests/None"));
    }

    [Fact]
    public void LogManagerQueuesErrorsAndExceptionsOnly()
    {
        // The queue is a private static list that lives on between tests, so only entries added
        // after before are compared.
        var queue = (List<string>)typeof(YJLogManager).GetField("waitReportLogs", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        int before = queue.Count;
        Debug.Log("plain");
        Debug.LogWarning("warned");
        Debug.LogError("failed");
        Debug.LogException(new System.Exception("thrown"));
        // Plain logs and warnings are not queued, while errors and exceptions are. Each is queued
        // as Message and StackTrace text, and the exception's message is prefixed with its type
        // name.
        Assert.Equal(new[] { "Message:failed. StackTrace:", "Message:Exception: thrown. StackTrace:" }, queue.Skip(before));
    }
}
