/*
 * Starts YJEngine on a fresh GameObject and checks what it brings up at once. Every manager
 * singleton exists right after AddComponent, and the data manager is parented under the engine.
 * The schedule manager delays a callback without firing it early.
 */
using UnityEngine;
using Xunit;

public class EngineTests : PlayerTest
{
    [Fact]
    public void YJEngineCreatesEveryManager()
    {
        new GameObject("YJEngine").AddComponent<YJEngine>();

        Assert.NotNull(YJLogManager.Instance);
        Assert.NotNull(YJSaveManager.Instance);
        Assert.NotNull(YJAssetManager.Instance);
        Assert.NotNull(YJAudioManager.Instance);
        Assert.NotNull(YJEffectManager.Instance);
        Assert.NotNull(YJPoolManager.Instance);
        Assert.NotNull(YJScheduleManager.Instance);
        Assert.NotNull(YJTimeManager.Instance);
        Assert.NotNull(YJTopicManager.Instance);
        Assert.NotNull(YJUIManager.Instance);
        Assert.NotNull(YJUIEventManager.Instance);
        Assert.NotNull(YJNetManager.Instance);
        Assert.NotNull(YJDataManager.Instance);
        Assert.Equal(YJEngine.Instance.transform, YJDataManager.Instance.transform.parent);
    }

    [Fact]
    public void ScheduleCallsBackAfterItsDelayWithItsArgument()
    {
        new GameObject("YJEngine").AddComponent<YJEngine>();
        object got = null;
        float start = Time.time;
        float at = 0;
        YJScheduleManager.Instance.RunAfterTime(0.3f, o => { got = o; at = Time.time; }, "arg");

        // At 0.2 s the 0.3 s delay has not passed yet, so the callback must not have run.
        Host.RunSeconds(0.2f);
        Assert.Null(got);
        Assert.True(Host.RunUntil(() => got != null, 2));
        Assert.Equal("arg", got);
        // The delay is counted from Time.time at the moment RunAfterTime was called.
        Assert.True(at - start >= 0.3f);
    }
}
