/*
 * Checks click routing, panel helpers and topic publishing on a panel with three button children,
 * built fresh for each test after a YJEngine object. Clicks are made with Host.Tap by hierarchy
 * path, so a child is reached as the panel name plus its own. Click tests follow a path through
 * the filter to its single callback and then to the registered listeners. Topic tests follow
 * handlers through duplicates, throws, unsubscribing and cancelling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>YJUIEventManager with YJUIEventSender, YJPanel's helpers and YJTopicManager, as YJEngine creates them.</summary>
public class UiEventTests : PlayerTest
{
    /// <summary>
    /// An empty subclass gives the tests a YJPanel they can add as a component.
    /// </summary>
    class Panel : YJPanel { }

    readonly Panel panel;

    public UiEventTests()
    {
        new GameObject("YJEngine").AddComponent<YJEngine>();
        panel = new GameObject("Panel").AddComponent<Panel>();
        foreach (var name in new[] { "Ok", "Other", "Label" })
            new GameObject(name) { transform = { parent = panel.transform } }.AddComponent<Button>();
        // Label carries both a Button and a Text, so it serves the text check and stays untouched
        // in the interactivity check.
        Host.Find("Panel/Label").AddComponent<Text>();
    }

    [Fact]
    public void ClicksRouteByPathThroughTheFilterToCallbackAndListeners()
    {
        var got = new List<object>();
        panel.SetButtonCallback("Ok", a => got.Add("first " + a), 1);
        // A second callback for the same path replaces the first, so only ok 2 is heard. The
        // callback runs before the listener, and the listener gets the sender.
        panel.SetButtonCallback("Ok", a => got.Add("ok " + a), 2);
        panel.SetButtonCallback(panel.transform.Find("Other"), a => got.Add("other " + a), 3);
        System.Action<object> listener = s => got.Add(s);
        YJUIEventManager.Instance.RegisterUiClickedEvent(listener);

        Assert.True(Host.Tap("Panel/Ok"));
        var okSender = Host.Find("Panel/Ok").GetComponent<YJUIEventSender>();
        Assert.Equal(new object[] { "ok 2", okSender }, got);

        got.Clear();
        // Only listed paths pass the filter, so the tap on Ok reaches neither its callback nor the
        // listener.
        YJUIEventManager.Instance.AllowPartialClicks(new List<string> { "Panel/Other" });
        Host.Tap("Panel/Ok");
        Host.Tap("Panel/Other");
        Assert.Equal(new object[] { "other 3", Host.Find("Panel/Other").GetComponent<YJUIEventSender>() }, got);

        got.Clear();
        YJUIEventManager.Instance.AllowAllClicks();
        YJUIEventManager.Instance.UnregisterUiClickedEvent(listener);
        Host.Tap("Panel/Ok");
        Assert.Equal(new object[] { "ok 2" }, got);

        // A listener still hears a path that has no callback.
        got.Clear();
        YJUIEventManager.Instance.RegisterUiClickedEvent(listener);
        Host.Find("Panel/Label").AddComponent<YJUIEventSender>();
        Host.Tap("Panel/Label");
        Assert.Equal(new object[] { Host.Find("Panel/Label").GetComponent<YJUIEventSender>() }, got);
    }

    [Fact]
    public void DestroyedSenderUnregistersItsPath()
    {
        int calls = 0;
        panel.SetButtonCallback("Ok", a => calls++, null);
        // Destroy takes effect at the end of the frame, so one frame runs before a new Ok takes
        // the same path.
        Object.Destroy(Host.Find("Panel/Ok"));
        Host.RunFrames(1);

        var again = new GameObject("Ok") { transform = { parent = panel.transform } };
        again.AddComponent<Button>();
        again.AddComponent<YJUIEventSender>();
        // The new sender at the old path does not inherit the earlier callback.
        Host.Tap("Panel/Ok");
        Assert.Equal(0, calls);
    }

    [Fact]
    public void ToggleSenderClicksOnlyWhenTurnedOn()
    {
        var toggle = new GameObject("Switch") { transform = { parent = panel.transform } }.AddComponent<Toggle>();
        int calls = 0;
        panel.SetButtonCallback("Switch", a => calls++, null);
        toggle.isOn = true;
        // Turning the toggle off does not count as a click.
        toggle.isOn = false;
        Assert.Equal(1, calls);
    }

    [Fact]
    public void PanelHelpersSetTextActivityAndInteractivity()
    {
        panel.SetText("Label", "你好");
        Assert.Equal("你好", Host.Find("Panel/Label").GetComponent<Text>().text);

        // A name with no child is skipped, and the rest are still set.
        panel.ActiveChildren(false, "Ok", "Missing", "Other");
        Assert.False(Host.Find("Panel/Ok").activeSelf);
        Assert.False(Host.Find("Panel/Other").activeSelf);
        // The Transform overload also skips a null entry.
        panel.ActiveChildren(true, panel.transform.Find("Ok"), null);
        Assert.True(Host.Find("Panel/Ok").activeSelf);

        panel.SetButtonInteract(false, "Ok", "Missing");
        Assert.False(Host.Find("Panel/Ok").GetComponent<Button>().interactable);
        Assert.True(Host.Find("Panel/Label").GetComponent<Button>().interactable);

        panel.SetButtonCallback("Missing", a => { }, null);
        panel.SetText("Missing", "x");
        Assert.True(WasPrinted("Error: no child when set button callback:Missing,of:Panel"));
        Assert.True(WasPrinted("Error: no child when set text:Missing,Panel"));
    }

    [Fact]
    public void TopicHandlersRunInOrderPastAThrowingOneUntilCancelled()
    {
        var topics = YJTopicManager.Instance;
        var got = new List<string>();
        System.Action<object> first = a => got.Add("first " + a);
        topics.Subscribe("t", first);
        topics.Subscribe("t", a => { throw new System.InvalidOperationException("bad handler"); });
        topics.Subscribe("t", a => got.Add("last " + a));
        // Subscribing the same handler twice makes it run twice, at each place it was added.
        topics.Subscribe("t", first);
        topics.Subscribe("", first);

        topics.Publish("t", 1);
        // The throwing handler is logged, and the handlers after it still run.
        Assert.Equal(new[] { "first 1", "last 1", "first 1" }, got);
        Assert.True(WasPrinted("Error: System.InvalidOperationException: bad handler"));
        Assert.True(WasPrinted("Error: subscribe empty topic"));

        got.Clear();
        // Only the first copy of first is removed; the later one still runs after last.
        topics.Unsubscribe("t", first);
        topics.Publish("t", 2);
        Assert.Equal(new[] { "last 2", "first 2" }, got);

        got.Clear();
        // Cancel drops every handler on the topic.
        topics.Cancel("t");
        topics.Publish("t", 3);
        Assert.Empty(got);

        // A handler that leaves while its topic is published does not stop the others.
        System.Action<object> leaving = null;
        // Assigning null first lets the lambda name itself when it unsubscribes.
        leaving = a => topics.Unsubscribe("u", leaving);
        topics.Subscribe("u", leaving);
        topics.Subscribe("u", a => got.Add("stays " + a));
        topics.Publish("u", 4);
        Assert.Equal(new[] { "stays 4" }, got);
    }
}
