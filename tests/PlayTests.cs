/*
 * Plays levels end to end by painting card marks into the host camera picture and polling
 * PlayManager and the UI. PlayLevel swaps hand-made exercises into primer level 1, while OpenMap
 * and PlayRight go through the map and the real level data. Each Cards call sets what lies on the
 * table and waits for a condition. Each solved exercise is followed by an empty table before the
 * next one is awaited.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : PlayerTest
{
    PlayManager Play { get { return PlayManager.Instance; } }

    static Exercise Word(string en, int hide, int wrongLimit = 3, int time = 0)
    {
        // Ch is set to the English word too, and a time of 0 means no time limit.
        var e = new Exercise { En = en, Ch = en, PicPath = "Pictures/apple", EnSound = "Sounds/En/apple.mp3", ChSound = "Sounds/Ch/apple.mp3",
            IsOrder = true, OrderHide = hide, WrongLimit = wrongLimit, LimitedTime = time > 0, Time = time, is_ExerciseWordAudioPlay = true };
        // The score is computed from the fields above, so this call must come after they are set.
        e.CalculateScore();
        return e;
    }

    /// <summary>Plays primer level 1 made of these exercises.</summary>
    void PlayLevel(int passScore, params Exercise[] exercises)
    {
        StartGame();
        Level level = DataStore.Instance.GetPrimer().Levels[0];
        // The exercises and pass score are replaced before StartPlay, which plays them from this
        // level.
        level.ActualExercises = new List<Exercise>(exercises);
        level.PassScore = passScore;
        Play.StartPlay(LevelType.Primer, 0);
        Assert.True(Host.RunUntil(() => Play.ExerciseReady, 5));
    }

    bool Cards(string cards, System.Func<bool> until)
    {
        // Each mark is written as letter:colour, with spaces between marks; an empty string paints
        // an empty table.
        Host.CameraPicture = CardMarks.Paint(cards);
        return Host.RunUntil(until, 5);
    }

    static GameObject Slot(int i) { return Host.Find("PlayPanel/Content/Word/" + i); }
    static string Sprite(string path) { return Host.Find(path).GetComponent<Image>().sprite.name; }

    [Fact]
    public void CardsFillRepeatedLettersHighlightAndCostTriesUntilTheExerciseFails()
    {
        PlayLevel(1, Word("apple", 3, 2), Word("b", 1, 3, 2));

        // Apple has two Ps, so one red P card finishes two letters at once.
        Assert.True(Cards("P:red", () => Play.FinishedLetters == 2));
        Assert.Equal("MissingRed", Sprite("Word/1"));
        Assert.Equal("P", Sprite("Word/2/Image"));
        // A blue L enlarges slot 3, the L, as a highlight, and clearing the table shrinks it back
        // to 1.
        Assert.True(Cards("L:blue", () => Slot(3).transform.localScale.x > 1));
        Assert.True(Cards("", () => Slot(3).transform.localScale.x == 1));

        // A wrong letter costs one try, from 2 down to 1. It also highlights that card and plays
        // m0003.
        Assert.True(Cards("X:red", () => Play.WrongLimits == 1));
        Assert.True(Host.RunUntil(() => Host.Find("WrongCards/X_0").GetComponent<Animator>().GetBool("Highlight") && WasPrinted("Audio: m0003"), 2));
        Assert.Equal(1, Play.WrongLimits);
        Assert.Equal("机会1", Host.Find("PlayPanel/Content/Tries").GetComponent<Text>().text);

        // The second wrong card uses the last try, so the exercise ends unsolved, the hidden A is
        // revealed and nothing is scored.
        Assert.True(Cards("X:red Z:blue", () => !Play.ExerciseReady));
        Assert.Equal(0, Play.WrongLimits);
        Assert.Equal("A", Sprite("Word/0/Image"));
        Assert.Equal(0, Play.Score);

        Assert.True(Cards("", () => Play.currentExercise.En == "b" && Play.ExerciseReady));
        // b has a 2 s limit and no card is placed, so the countdown runs to 0. The score is still
        // 0, below the pass score of 1, so the level fails.
        Assert.True(Host.RunUntil(() => Host.Find("FailedPanel").activeInHierarchy, 5));
        Assert.Equal("倒计时0", Host.Find("CountDown").GetComponent<Text>().text);
        Assert.Equal("B", Sprite("Word/0/Image"));
        Assert.Equal(0, Play.Score);
    }

    [Fact]
    public void AHintRevealsAndEarnsNothingAndTheStreakBreaksOnHintsAndWrongCards()
    {
        // A timed word before untimed ones: its countdown ends with it.
        PlayLevel(6, Word("a", 1, 3, 5), Word("b", 1), Word("c", 1));

        Assert.True(Cards("A:red", () => !Play.ExerciseReady));
        Assert.True(Cards("", () => Play.currentExercise.En == "b" && Play.ExerciseReady));
        // A wrong card on b costs one of its 3 tries, and b is still solved afterwards.
        Assert.True(Cards("X:blue", () => Play.WrongLimits == 2));
        Assert.True(Cards("B:blue", () => !Play.ExerciseReady));
        Assert.True(Cards("", () => Play.currentExercise.En == "c" && Play.ExerciseReady));

        Assert.True(Host.Tap("PlayPanel/Content/Hint"));
        Assert.Equal("C", Sprite("Word/0/Image"));
        Assert.Equal(Color.black, Host.Find("Word/0/Image").GetComponent<Image>().color);
        Assert.True(Cards("C:red", () => !Play.ExerciseReady));
        // An exercise solved with the hint comes back again, and the single hint is now used up.
        Assert.True(Cards("", () => Play.ExerciseReady));
        Assert.Equal("c", Play.currentExercise.En);
        Assert.Equal(0, Play.RemainHint);
        Assert.True(Cards("C:red", () => Host.Find("PassPanel").activeInHierarchy));

        // The score reaches the pass score of 6, and m0025 is never played.
        Assert.Equal(6, Play.Score);
        Assert.False(WasPrinted("Audio: m0025"));
        Assert.Equal("闯关成功！得分6", Host.Find("PassPanel/Text").GetComponent<Text>().text);

        // Destroying the detector ends its worker thread, which prints "Exit Thread.".
        Object.Destroy(LetterDetection.Instance.gameObject);
        Assert.True(Host.RunUntil(() => WasPrinted("Exit Thread."), 2));
    }

    [Fact]
    public void TheRestTipPausesThePlayAndItsQuitRestartsIt()
    {
        float limit = GameInfoSet.gameTimeSheDing;
        GameInfoSet.gameTimer = 0;
        // A limit of 1 makes the rest tip come up early. The old limit is put back in finally
        // because these fields are static and shared with later tests.
        GameInfoSet.gameTimeSheDing = 1;
        try
        {
            PlayLevel(2, Word("a", 1), Word("b", 1));
            Assert.True(Cards("A:red", () => !Play.ExerciseReady));
            Assert.True(Cards("", () => Play.currentExercise.En == "b"));
            Assert.True(Host.RunUntil(() => Host.Find("Play30TipsPanel/BtnQuit") != null, 3));
            Assert.True(Play.IsPause);
            Assert.True(PlayPanel.Instance.isGameTipsUI);

            Assert.True(Host.Tap("Play30TipsPanel/BtnQuit"));
            Assert.True(Cards("", () => Play.ExerciseReady));
            Assert.False(Play.IsPause);
            // Quitting the tip starts the level over from a, with the timer reset below the limit.
            Assert.Equal("a", Play.currentExercise.En);
            Assert.True(GameInfoSet.gameTimer < 1);
        }
        finally { GameInfoSet.gameTimeSheDing = limit; }
    }

    /// <summary>Opens a course's map from the courses and waits until it is ready.</summary>
    void OpenMap(string course)
    {
        StartGame();
        Assert.True(Host.Tap("ButtonArea/" + course));
        Assert.True(Host.RunUntil(() => !Host.Find("LoadingPanel/Content").activeSelf && !Host.Find("LevelSelection/Content/Cover").activeSelf, 10));
    }

    /// <summary>Places every letter of each exercise in red, then clears the table, until the end view shows.</summary>
    int PlayRight(string end)
    {
        GameObject shown = Host.Find("PlayPanel/Content/" + end);
        int played = 0;
        for (; !shown.activeInHierarchy; played++)
        {
            Assert.True(Host.RunUntil(() => Play.ExerciseReady, 10));
            Assert.True(Cards(string.Join(" ", System.Linq.Enumerable.Select(Play.currentExercise.En.ToUpper(), c => c + ":red")), () => !Play.ExerciseReady));
            // The wait also ends when the end view appears, since no further exercise becomes
            // ready after the last one.
            Assert.True(Cards("", () => Play.ExerciseReady || shown.activeInHierarchy));
        }
        return played;
    }

    [Fact]
    public void PrimerLevel1FromTheMapPassesWithTheRightCardsAndLeadsToLevel2()
    {
        OpenMap("Primer");
        Assert.True(Host.Tap("Bottom/Level1"));
        Assert.True(Host.Tap("ConfirmPanel/Content/Go"));

        // Level 1 has seven exercises. Passing it moves the Primer index to 2, which is also saved
        // in PlayerPrefs.
        Assert.Equal(7, PlayRight("PassPanel"));
        Assert.Equal("闯关成功！得分38", Host.Find("PassPanel/Text").GetComponent<Text>().text);
        Assert.Equal(2, DataStore.Instance.GetCurrentPrimerIndex());
        Assert.Equal(2, PlayerPrefs.GetInt("CURRENTPRIMERINDEX"));

        Assert.True(Host.Tap("PassPanel/Next"));
        Assert.True(Host.RunUntil(() => Host.Find("ConfirmPanel").activeInHierarchy, 10));
        Assert.Equal("关卡2", Host.Find("ConfirmPanel/Content/Level").GetComponent<Text>().text);
        Assert.True(Host.Tap("ConfirmPanel/Content/Go"));
        Assert.True(Host.RunUntil(() => Play.ExerciseReady, 5));
        Assert.Equal(1, Play.LevelIndex);
        Assert.True(Host.Find("PlayPanel/Content").activeInHierarchy);
    }

    [Fact]
    public void AReviewRunsUntilAColourReaches100()
    {
        PlayerPrefs.SetInt("CURRENTADVANCEINDEX", 9);
        OpenMap("Advance");
        Assert.True(Host.Tap("LevelSelection/Content/TestIcon"));
        Assert.True(Host.Tap("AdvanceTestSelection/Hard"));

        PlayRight("PassPanel");
        // The review keeps giving exercises until the red score reaches 100. Blue stays 0 because
        // only red cards are placed, and a review offers no Next button.
        Assert.True(Play.RedScore >= 100);
        Assert.Equal("测试通过！红" + Play.RedScore + " 蓝0", Host.Find("PassPanel/Text").GetComponent<Text>().text);
        Assert.False(Host.Find("PassPanel/Next").activeInHierarchy);
    }
}
