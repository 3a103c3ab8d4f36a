/*
 * Drives the activation flow. Each test points the receiver's host URL at a local port, taps the
 * activation button and types a code on the phone. It then waits up to ten seconds for the tip, by
 * which time the loading tip must be hidden. With a server on the port, the wrong-code tip shows,
 * the tips panel closes within three seconds and the game stays inactive. With no server, the
 * network tip shows.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActivationTests : PlayerTest
{
    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    string TypeCodeAndWaitForTip(int port)
    {
        StartGame();
        YQMessageReceiver.Instance.hostUrl = "http://127.0.0.1:" + port + "/activate";
        Assert.True(Host.Tap("ChapterSelection/Content/JiHuoBtn"));
        Assert.True(Phone.TypeCode("1234"));
        var tip = Host.Find("ZenvivoActiveUITips/Tip");
        Assert.True(Host.RunUntil(() => tip.activeInHierarchy, 10));
        Assert.False(Host.Find("ZenvivoActiveUITips/JiHuoLoadingTip").activeSelf);
        return tip.GetComponent<Text>().text;
    }

    [Fact]
    public void TheLicenceServerRefusesACodeAndTheGameStaysInactive()
    {
        int port = FreePort();
        var server = LicenceServer.Start(port);
        try
        {
            Assert.Equal("激活码错误", TypeCodeAndWaitForTip(port));
            Assert.True(Host.RunUntil(() => !Host.Find("ZenvivoActiveUITips").activeSelf, 3));
            Assert.False(YQMessageReceiver.Instance.isActive);
            Assert.True(Host.Find("ChapterSelection/Content/JiHuoBtn").activeInHierarchy);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void NoAnswerAsksForANetwork()
    {
        Assert.Equal("请在联网状态下激活应用", TypeCodeAndWaitForTip(FreePort()));
        Assert.False(YQMessageReceiver.Instance.isActive);
    }
}
