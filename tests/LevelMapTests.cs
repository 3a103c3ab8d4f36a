/*
 * Drives the level map through taps and waits. Each test starts the game, opens a course map and
 * checks the button sprites, the marker, the confirm panel and the scroll offset. Between steps it
 * changes progress through DataStore, PlayManager and YQMessageReceiver. YellowLevel marks the
 * current level and RedLevel one that opens the confirm panel, while tapping a GreenLevel button
 * opens nothing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelMapTests : PlayerTest
{
    /// <summary>
    /// Levels 1 to 5 sit in the Bottom block and later ones in Section_Top, numbered again from 1,
    /// so level 7 is Section_Top/Level2.
    /// </summary>
    static string Button(string course, int level)
    {
        return course + "_Foreground/ScrollRect/ScrollContent/" + (level <= 5 ? "Bottom/Level" + level : "Section_Top/Level" + (level - 5));
    }

    /// <summary>
    /// A missing object counts as hidden, so polling before it exists returns false instead of
    /// throwing.
    /// </summary>
    static bool Shown(string path) { var go = Host.Find(path); return go != null && go.activeInHierarchy; }
    static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }
    static string Sprite(string course, int level) { return Host.Find(Button(course, level) + "/Image").GetComponent<Image>().sprite.name; }
    static RectTransform Rect(string path) { return Host.Find(path).GetComponent<RectTransform>(); }

    /// <summary>The marker stands just left of the level button's centre, where its label sits while locked.</summary>
    static bool MarkerAt(string course, int level)
    {
        Vector3 marker = Host.Find(course + "_Foreground/ScrollRect/ScrollContent/Position").transform.position;
        Vector3 button = Host.Find(Button(course, level)).transform.position;
        return Mathf.Abs(marker.x - (button.x - 5.5f)) < 0.01f && Mathf.Abs(marker.y - button.y) < 0.01f;
    }

    /// <summary>Picks the course and waits until the bar has closed, the cover is gone and the marker stands at the level, now shown current.</summary>
    void Open(string course, int markerAt)
    {
        Assert.True(Host.Tap("ButtonArea/" + course));
        // The map counts as ready only when all four conditions hold in the same frame, within 10
        // seconds.
        Assert.True(Host.RunUntil(() => !Shown("LoadingPanel/Content") && !Shown("LevelSelection/Content/Cover")
            && MarkerAt(course, markerAt) && Sprite(course, markerAt) == "YellowLevel", 10));
    }

    void Back()
    {
        Assert.True(Host.Tap("LevelSelection/Content/Back"));
        Assert.True(Shown("ChapterSelection/Content"));
        Assert.False(Shown("LevelSelection/Content"));
    }

    [Fact]
    public void PrimerMapConfirmsALevelAndAsksForActivationPastTheTrial()
    {
        StartGame();
        Open("Primer", 1);
        var buttons = Host.Find("Primer_Foreground").GetComponentsInChildren<LevelButton>();
        // Button indices start at 0, so the 15 Primer buttons carry 0 to 14 while their labels
        // read 1 to 15.
        Assert.Equal(Enumerable.Range(0, 15), buttons.Select(b => b.Index).OrderBy(i => i));
        for (int level = 1; level <= 15; level++) Assert.Equal(level.ToString(), Text(Button("Primer", level) + "/Text"));
        Assert.Equal("YellowLevel", Sprite("Primer", 1));
        Assert.Equal("GreenLevel", Sprite("Primer", 2));
        Assert.False(Shown("LevelSelection/Content/TestIcon"));

        // A locked level opens no confirm panel. The current one opens it with the level's name,
        // its question count and its pass score.
        Assert.True(Host.Tap(Button("Primer", 2)));
        Assert.False(Shown("ConfirmPanel"));
        Assert.True(Host.Tap(Button("Primer", 1)));
        Assert.Equal("关卡1", Text("ConfirmPanel/Content/Level"));
        Assert.Equal("本关一共有7题，需要超过8分才能闯关成功，加油！", Text("ConfirmPanel/Content/Desc"));
        Assert.True(Host.Tap("ConfirmPanel/Content/Go"));
        Assert.Same(DataStore.Instance.GetPrimer().Levels[0], PlayManager.Instance.GetCurrentLevel());
        Assert.False(Shown("LevelSelection/Content"));

        // Level 3 played and passed: back on the map the marker walks 2, 3, 4 and level 4 is offered.
        PlayManager.Instance.StartPlay(LevelType.Primer, 2);
        // The stored index is the 1-based level number, so 4 makes level 4 the next one offered.
        DataStore.Instance.SetCurrentPrimerIndex(4);
        PlayManager.Instance.SetNextIndex();
        PlayManager.Instance.BackToLevel();
        Assert.True(Host.RunUntil(() => Shown("ConfirmPanel") && Text("ConfirmPanel/Content/Level") == "关卡4", 10));
        Assert.True(MarkerAt("Primer", 4));
        Assert.Equal(new[] { "RedLevel", "RedLevel", "RedLevel", "YellowLevel" }, Enumerable.Range(1, 4).Select(l => Sprite("Primer", l)));
        Assert.True(Shown("LevelSelection/Content/TestIcon"));

        Assert.True(Host.Tap("ConfirmPanel/Content/Go"));
        // Level 4 lies past the trial, so Go asks the phone side to open activation once and does
        // not start the level. The level index stays 2 and the map stays open.
        Assert.Single(Phone.Calls.Where(c => c == "openActiveView"));
        Assert.Equal(2, PlayManager.Instance.LevelIndex);
        Assert.True(Shown("LevelSelection/Content"));

        // A free level still opens after that; a trial level asks for activation at once.
        Assert.True(Host.Tap(Button("Primer", 1)));
        Assert.Equal("关卡1", Text("ConfirmPanel/Content/Level"));
        Assert.Single(Phone.Calls.Where(c => c == "openActiveView"));
        Assert.True(Host.Tap(Button("Primer", 4)));
        // Tapping trial level 4 asks for activation again and leaves the confirm panel on level 1.
        Assert.Equal(2, Phone.Calls.Count(c => c == "openActiveView"));
        Assert.Equal("关卡1", Text("ConfirmPanel/Content/Level"));
        Assert.False(WasPrinted("Exception") || WasPrinted("Error"));
    }

    [Fact]
    public void UnlockIndexOpensPrimerLevelsAndThePlayAllFlagEveryLevel()
    {
        StartGame();
        // The unlock index is set before the map opens. A value of 2 opens Primer level 2, while
        // level 3 stays locked.
        YQMessageReceiver.Instance.ruMenLockOpenIndex = 2;
        Open("Primer", 1);
        Assert.Equal("RedLevel", Sprite("Primer", 2));
        Assert.Equal("GreenLevel", Sprite("Primer", 3));
        Assert.True(Host.Tap(Button("Primer", 3)));
        Assert.False(Shown("ConfirmPanel"));
        Assert.True(Host.Tap(Button("Primer", 2)));
        Assert.Equal("关卡2", Text("ConfirmPanel/Content/Level"));
        Assert.True(Host.Tap("ConfirmPanel/Content/Close"));
        Back();

        // The unlock index shows on the Primer map alone.
        Open("Advance", 1);
        Assert.Equal("GreenLevel", Sprite("Advance", 2));
        Assert.True(Host.Tap(Button("Advance", 2)));
        Assert.False(Shown("ConfirmPanel"));
        // The Advance course has eight levels, so button 8 is shown and button 9 is hidden.
        Assert.True(Shown(Button("Advance", 8)));
        Assert.False(Shown(Button("Advance", 9)));

        YQMessageReceiver.Instance.isAllGuangKaCanPlay = true;
        // The buttons are refreshed by hand so their sprites show the new flag without reopening
        // the map. With the flag set, level 8 turns red and level 3 opens the confirm panel.
        foreach (var button in Host.Find("Advance_Foreground").GetComponentsInChildren<LevelButton>()) button.Refresh();
        Assert.Equal("RedLevel", Sprite("Advance", 8));
        Assert.True(Host.Tap(Button("Advance", 3)));
        Assert.Equal("关卡3", Text("ConfirmPanel/Content/Level"));
    }

    [Fact]
    public void MarkerStandsOnTheCurrentFloorAndWalksToNewLevels()
    {
        StartGame();
        DataStore.Instance.SetCurrentAdvanceIndex(2);
        Open("Advance", 2);
        var content = Rect("Advance_Foreground/ScrollRect/ScrollContent");
        float view = Rect("Advance_Foreground/ScrollRect").sizeDelta.y;
        Assert.True(content.sizeDelta.y > view);
        Assert.Equal(0, content.anchoredPosition.y, 2);
        Assert.Equal("单词量3", Text("LevelSelection/Content/TestIcon/Text"));
        Assert.True(Host.Tap("LevelSelection/Content/TestIcon"));
        Assert.True(Shown("AdvanceTestSelection"));
        // The test selection covers the map and hides its Back button until Return is tapped.
        Assert.False(Shown("LevelSelection/Content/Back"));
        Assert.True(Host.Tap("AdvanceTestSelection/Return"));
        Assert.False(Shown("AdvanceTestSelection"));

        Assert.True(Host.Tap(Button("Advance", 2)));
        Assert.True(Host.Tap("ConfirmPanel/Content/Close"));
        DataStore.Instance.SetCurrentAdvanceIndex(5);
        Back();
        Open("Advance", 5);
        Assert.Single(Host.Find("Advance_Foreground").GetComponentsInChildren<Section>());
        // Eight levels make three floors; level 5 is on floor 2, one floor up.
        Assert.Equal(-(content.sizeDelta.y - view) / 3, content.anchoredPosition.y, 2);
        // Levels 3 and 4 are passed, 5 is current and 6 is locked. Reopening the map this way
        // shows no confirm panel.
        Assert.Equal(new[] { "RedLevel", "RedLevel", "YellowLevel", "GreenLevel" }, Enumerable.Range(3, 4).Select(l => Sprite("Advance", l)));
        Assert.False(Shown("ConfirmPanel"));

        DataStore.Instance.SetCurrentPrimerIndex(7);
        Back();
        Open("Primer", 7);
        // Fifteen levels make five floors; level 7 is on floor 3.
        content = Rect("Primer_Foreground/ScrollRect/ScrollContent");
        // The scroll is the range times (floor - 1) / floors, which is (3 - 1) / 5 here. It is (2
        // - 1) / 3 for Advance level 5 above, and level 2 on floor 1 gives 0.
        Assert.Equal(-(content.sizeDelta.y - view) * 2 / 5, content.anchoredPosition.y, 2);
        Host.RunSeconds(1);
        // After a second the layers settle, with the background at -240 and the interlayer at
        // -480, twice as far.
        Assert.Equal(-600 * 0.4f, Rect("LevelSelection/Content/Background").anchoredPosition.y, 1);
        Assert.Equal(-1200 * 0.4f, Rect("LevelSelection/Content/Interlayer").anchoredPosition.y, 1);
        Assert.True(Host.Tap("LevelSelection/Content/TestIcon"));
        // On the Primer map the same icon opens the Primer test selection instead.
        Assert.True(Shown("PrimerTestSelection"));
    }
}
