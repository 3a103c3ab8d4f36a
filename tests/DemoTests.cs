/*
 * Runs demos and parts of the game against the host: letter codes, the camera card reader, the
 * edge painter, the help scroll and its page choice by screen ratio, and the scene switch. Each
 * test builds a scene or object, runs frames or waits with a time limit, then checks printed text,
 * pixels or component state.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DemoTests : PlayerTest
{
    [Fact]
    public void LetterObjectReadsLetterCodesOneToTwentySixAndRedOrBlue()
    {
        var first = new LetterObject(1, 1);
        var last = new LetterObject(26, 2);
        var unknown = new LetterObject(27, 3);

        // Codes 1 and 26 are the ends of the range, A and Z. Code 27, code 0 and colour 3 fall
        // outside it and give '\0' and black.
        Assert.Equal(('A', Color.red), (first.mLetter, first.mColor));
        Assert.Equal(('Z', Color.blue), (last.mLetter, last.mColor));
        Assert.Equal(('\0', Color.black), (unknown.mLetter, unknown.mColor));
        Assert.Equal('\0', new LetterObject(0, 1).mLetter);
    }

    [Fact]
    public void LettersRecongnitionLabelsTheCardsItsWorkerReadsAndAnyColourNotRedAsBlue()
    {
        var picture = CardMarks.Paint("A:red B:blue");
        // Pixel 2 is overwritten with a colour that keeps only the blue mark's blue channel. The
        // expected label reads it as a third card, C, marked blue.
        picture[2] = new Color32(3, 9, CardMarks.MarkBlue, 255);
        Host.CameraPicture = picture;
        Scenes.BuildDemo("LettersRecongnition", new string[0]);

        Assert.True(Host.RunUntil(() => Host.ScreenText().Contains("gui label: 红:A|蓝:B|蓝:C|"), 5));
        Assert.Contains("gui texture: 640x480", Host.ScreenText());

        Object.Destroy(GameObject.Find("LettersRecongnition"));
        // The test waits up to two seconds for Exit Thread to be printed after the demo's object
        // is destroyed.
        Assert.True(Host.RunUntil(() => WasPrinted("Exit Thread."), 2));
    }

    [Fact]
    public void EdgesDetectionPaintsTheEdgesOfThePictureGreenAndTheRestRed()
    {
        // A 4×2 grey TGA (the decoder tells the format by its content): two black columns, then two white ones.
        var picture = new byte[18 + 8];
        picture[2] = 3; picture[12] = 4; picture[14] = 2; picture[16] = 8;
        // Pixels 2, 3, 6 and 7 are the right half of each four-pixel row, so both rows read black,
        // black, white, white. The expected result turns the two columns beside that boundary
        // green and the outer two red.
        foreach (int i in new[] { 2, 3, 6, 7 }) picture[18 + i] = 255;
        string file = Application.dataPath + "/Raw/TestPic.jpg";
        byte[] kept = File.ReadAllBytes(file);
        File.WriteAllBytes(file, picture);
        try
        {
            Scenes.BuildDemo("EdgesDetection", new string[0]);
            Host.RunFrames(1);
            Assert.True(Host.PressGui("DO"));
            Host.RunFrames(2);
        }
        finally { File.WriteAllBytes(file, kept); }

        var texture = (Texture2D)GameObject.Find("Plane").GetComponent<Renderer>().material.mainTexture;
        Color32 red = new Color32(255, 0, 0, 255), green = new Color32(0, 255, 0, 255);
        Assert.Equal(new[] { red, green, green, red, red, green, green, red }, texture.GetPixels32());
    }

    [Fact]
    public void HelpScrollSnapsToTheNearestPageAndTurnsOnOnlyItsToggle()
    {
        Scenes.BuildDemo("TestScrollShuoMing", new string[0]);
        Host.RunFrames(1);

        // There are four toggles, one per page. The second page's place is asserted as 1/3, so the
        // pages lie 1/3 apart from 0 to 1.
        Assert.True(Host.Drag("Help916", 0.4f));

        var toggles = Host.Find("Help916").GetComponent<TestScrollShuoMing>().toggleArray;
        Assert.Equal(new[] { false, true, false, false }, toggles.Select(t => t.isOn));
        var scroll = Host.Find("Help916").GetComponent<ScrollRect>();
        Assert.True(Host.RunUntil(() => Mathf.Abs(scroll.horizontalNormalizedPosition - 1f / 3) < 0.01f, 5));
    }

    [Theory]
    [InlineData(1080, 1920, true)]  // 1.78
    [InlineData(1536, 2048, false)] // 1.33
    [InlineData(1080, 2400, false)] // 2.22, neither
    public void HelpShowsThe916PageOnlyForRatiosFrom1_6To1_85(int width, int height, bool tall)
    {
        // The size is set before the prefab is copied, and the pages are read straight after
        // Instantiate with no frame run, so the choice is made during the copy.
        Host.SetScreenSize(width, height);
        var help = (GameObject)Object.Instantiate(Resources.Load("UI/Help"));

        Assert.Equal(tall, help.transform.Find("Help916").gameObject.activeSelf);
        Assert.Equal(!tall, help.transform.Find("Help34").gameObject.activeSelf);
    }

    [Fact]
    public void GotoInitSceneHidesTheObjectNamedCanvas()
    {
        var canvas = new GameObject("Canvas");

        new GameObject("Goto").AddComponent<GotoInitScene>().GoToInitScene("init");

        Assert.False(canvas.activeSelf);
    }
}
