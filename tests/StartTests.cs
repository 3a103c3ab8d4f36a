/*
 * Drives the game from the init scene through its loading bar and checks what the player sees and
 * what the data store holds. The first test follows a cold start up to the course buttons and the
 * phone's activation check. The second seeds course indexes in player preferences before starting,
 * then traces how they are clamped, how they only move forward, and which exercises each test list
 * gathers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : PlayerTest
{
    [Fact]
    public void StartLoadsTheGameAndShowsTheCourses()
    {
        Host.LoadScene("init");
        var bar = Host.Find("LoadingPanel/Content/Slider").GetComponent<Slider>();
        float most = 0;
        Assert.True(Host.RunUntil(() =>
        {
            // Clamping with the running value as the lower bound keeps the highest progress seen,
            // capped at 1, so a bar that fills and then resets still passes.
            most = Mathf.Clamp(bar.value, most, 1);
            return PlayPanel.Instance != null && !bar.transform.parent.gameObject.activeSelf;
        }, 10));
        Assert.True(most > 0.5f);
        Assert.NotNull(Host.Find("YJEngine"));

        var primer = DataStore.Instance.GetPrimer().Levels;
        var advance = DataStore.Instance.GetAdvance().Levels;
        Assert.Equal(15, primer.Count);
        Assert.Equal(8, advance.Count);
        Assert.All(primer.Concat(advance), l => Assert.InRange(l.PassScore, 1, l.TotalScore));

        Assert.True(Host.Find("ButtonArea/Primer").activeInHierarchy);
        Host.RunFrames(2);
        Assert.Contains("checkActiveStatus", Phone.Calls);
        Assert.True(Host.Find("ChapterSelection/Content/JiHuoBtn").activeInHierarchy);
    }

    [Fact]
    public void StoredIndexesLoadAndOnlyMoveForwardWithinTheCount()
    {
        PlayerPrefs.SetInt("CURRENTPRIMERINDEX", 3);
        PlayerPrefs.SetInt("CURRENTADVANCEINDEX", 20);
        PlayerPrefs.Save();
        StartGame();
        var store = DataStore.Instance;

        Assert.Equal(3, store.GetCurrentPrimerIndex());
        // The stored 20 exceeds the 8 advanced levels, so the getter yields the count; passing
        // true gives one more, 9.
        Assert.Equal(8, store.GetCurrentAdvanceIndex());
        Assert.Equal(9, store.GetCurrentAdvanceIndex(true));
        var levels = store.GetPrimer().Levels;
        Assert.Equal(levels[0].EasyTestExercises.Concat(levels[1].EasyTestExercises), store.GetPrimerTest());
        Assert.Equal(levels[0].EasyTestNormalExercises.Concat(levels[1].EasyTestNormalExercises), store.GetPrimerNormalTest());
        Assert.Equal(levels.Take(4).SelectMany(l => l.EasyTest26ZiMuExercises), store.GetPrimer26ABCTest());
        Assert.Equal(26, store.GetPrimer26ABCTest().Count);
        Assert.Equal(store.GetAdvance().Levels.SelectMany(l => l.HardTestExercises), store.GetAdvanceHardTest());

        store.SetCurrentPrimerIndex(2);
        // Setting 2, below the current 3, leaves the index unchanged.
        Assert.Equal(3, store.GetCurrentPrimerIndex());
        store.SetCurrentPrimerIndex(40);
        // 40 is past the 15 primer levels: the getter reports 15 while the preference holds 16,
        // and the primer test list then spans every level.
        Assert.Equal(15, store.GetCurrentPrimerIndex());
        Assert.Equal(16, PlayerPrefs.GetInt("CURRENTPRIMERINDEX"));
        Assert.Equal(levels.SelectMany(l => l.EasyTestExercises), store.GetPrimerTest());
    }
}
