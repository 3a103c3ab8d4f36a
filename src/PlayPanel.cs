using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The play view of a level or a review: the picture, the Chinese, one slot per letter, tries,
/// hints, scores and countdown, and the pause, pass and failed views. The animator plays no clip
/// here, so each step ends after StepTime or its sounds, and then calls its done.
/// </summary>
public class PlayPanel : YJPanel
{
    public static PlayPanel Instance;

    public Sprite MissingRed;
    public Sprite MissingBlue;
    public Sprite MissingAnimRed;
    public Sprite MissingAnimBlue;
    public Sprite RedCorrectSpace;
    public Sprite BlueCorrectSpace;
    public Dictionary<string, Sprite> Letters = new Dictionary<string, Sprite>();

    /// <summary>
    /// True while the rest tip is open.
    /// </summary>
    public bool isGameTipsUI;

    private const float StepTime = 0.2f;

    private Transform content;
    private Image picture;
    private Text chText;
    private Transform word;
    private Transform anims;
    private Transform wrongCards;
    private Transform templates;
    private Text countDown;
    private Slider scoreBar;
    private OkPoint okPoint;
    private Button hint;
    private Button pause;
    private GameObject pausePanel;
    private GameObject passPanel;
    private GameObject failedPanel;
    private GameObject clearTable;
    private GameObject exerciseFailed;

    private Exercise exercise;
    private List<Transform> slots = new List<Transform>();
    private bool playing;
    /// <summary>
    /// Counts the shown exercises; a step that ends after a restart or Hide sees another value and
    /// calls nothing.
    /// </summary>
    private int shown;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// Waits a frame so that the buttons are registered under the panel's final name.
    /// </summary>
    protected override IEnumerator InitChildren()
    {
        content = transform.Find("Content");
        picture = content.Find("Picture").GetComponent<Image>();
        chText = content.Find("ChText").GetComponent<Text>();
        word = content.Find("Word");
        anims = content.Find("Anims");
        wrongCards = content.Find("WrongCards");
        templates = content.Find("Templates");
        countDown = content.Find("CountDown").GetComponent<Text>();
        scoreBar = content.Find("ScoreBar").GetComponent<Slider>();
        okPoint = content.Find("ScoreBar/OkPoint").GetComponent<OkPoint>();
        hint = content.Find("Hint").GetComponent<Button>();
        pause = content.Find("Pause").GetComponent<Button>();
        pausePanel = content.Find("PausePanel").gameObject;
        passPanel = content.Find("PassPanel").gameObject;
        failedPanel = content.Find("FailedPanel").gameObject;
        clearTable = content.Find("ClearTable").gameObject;
        exerciseFailed = content.Find("ExerciseFailed").gameObject;
        for (char c = 'A'; c <= 'Z'; c++)
        {
            Letters[c.ToString()] = Resources.Load<Sprite>("UI/Letters/" + c);
        }

        Progress = 0.5f;
        yield return null;

        SetButtonCallback("Content/Hint", o => { PlayManager.Instance.ShowHint(); ShowCounts(); }, null);
        SetButtonCallback("Content/En", o => PlayManager.Instance.PlayCurrentEn(), null);
        SetButtonCallback("Content/Pause", o => { PlayManager.Instance.Pause(); pausePanel.SetActive(true); }, null);
        SetButtonCallback("Content/PausePanel/Resume", o => { pausePanel.SetActive(false); PlayManager.Instance.Resume(); }, null);
        SetButtonCallback("Content/PausePanel/Restart", o => OnPauseRestart(), null);
        SetButtonCallback("Content/PausePanel/Level", o => PlayManager.Instance.BackToLevel(), null);
        SetButtonCallback("Content/PausePanel/Chapter", o => PlayManager.Instance.BackToChapter(), null);
        SetButtonCallback("Content/PassPanel/Next", o => { PlayManager.Instance.SetNextIndex(); PlayManager.Instance.BackToLevel(); }, null);
        SetButtonCallback("Content/PassPanel/Restart", o => OnPauseRestart(), null);
        SetButtonCallback("Content/PassPanel/Level", o => PlayManager.Instance.BackToLevel(), null);
        SetButtonCallback("Content/FailedPanel/Restart", o => OnPauseRestart(), null);
        SetButtonCallback("Content/FailedPanel/Level", o => PlayManager.Instance.BackToLevel(), null);

        Progress = 1;
        Inited = true;
        content.gameObject.SetActive(false);
    }

    /// <summary>
    /// Play time adds up while an exercise runs unpaused; past gameTimeSheDing the play pauses
    /// and the rest tip opens, whose button restarts the play.
    /// </summary>
    void Update()
    {
        if (!playing || isGameTipsUI || PlayManager.Instance.IsPause)
        {
            return;
        }
        GameInfoSet.gameTimer += Time.deltaTime;
        if (GameInfoSet.gameTimer > GameInfoSet.gameTimeSheDing)
        {
            isGameTipsUI = true;
            PlayManager.Instance.Pause();
            CreateCoverPanel("UI/Panels/Play30TipsPanel.prefab", (o, a) => o.name = "Play30TipsPanel", null);
        }
    }

    public void StartExercise(Exercise exercise)
    {
        this.exercise = exercise;
        shown++;
        ClearExercise();
        content.gameObject.SetActive(true);
        playing = true;

        picture.sprite = PlayManager.Instance.GetImageSprite(exercise.PicPath);
        chText.text = exercise.Ch;
        for (int i = 0; i < exercise.En.Length; i++)
        {
            bool hidden = exercise.HideIndex.Contains(i);
            Transform slot = Spawn(hidden ? "Missing" : "Space", word, i.ToString());
            slot.GetComponent<RectTransform>().anchoredPosition = new Vector2((i - (exercise.En.Length - 1) / 2f) * 120, 0);
            if (hidden)
            {
                Missing missing = slot.GetComponent<Missing>();
                missing.Init();
                missing.ShowAnim();
            }
            else
            {
                slot.Find("Image").GetComponent<Image>().sprite = Letters[exercise.En[i].ToString().ToUpper()];
            }
            slots.Add(slot);
        }

        bool test = PlayManager.Instance.IsTest;
        ActiveChildren(!test, "Content/Score", "Content/ScoreBar");
        ActiveChildren(test, "Content/RedScore", "Content/BlueScore");
        if (!test)
        {
            okPoint.SetPos();
        }
        countDown.gameObject.SetActive(exercise.LimitedTime);
        UpdateCountDown(exercise.LimitedTime, exercise.Time, exercise.Time);
        hint.interactable = true;
        pause.interactable = true;
        ShowCounts();
        ShowScores();

        After(StepTime, () => PlayManager.Instance.ExerciseReady = true);
    }

    public void Right(int index, string letter, int color, Action done)
    {
        Missing missing = slots[index].GetComponent<Missing>();
        if (color == 0)
        {
            missing.TurnRed(letter);
        }
        else
        {
            missing.TurnBlue(letter);
        }
        slots[index].Find("Image").GetComponent<Image>().color = Color.white;
        Transform card = Spawn("MissingAnim", anims, "Card" + index, slots[index]);
        card.GetComponent<MissingAnimObject>().SetContent(color, letter);
        Transform plus = Spawn("PassAnim", anims, "Plus" + index, slots[index]);
        plus.GetComponent<PassAnimObject>().SetContent((SpaceColor)color);
        if (exercise.is_singleLetterAudioPlay)
        {
            SoundManager.PlayEnCh(LetterSound(letter));
        }
        if (exercise.is_ExerciseRightWrongAudioPlay)
        {
            SoundManager.PlayRight();
        }
        After(StepTime, () =>
        {
            Destroy(card.gameObject);
            Destroy(plus.gameObject);
            Call(done);
        });
    }

    /// <summary>
    /// A new wrong card joins the row of wrong cards and shows what it will cost.
    /// </summary>
    public void Wrong(string letter, int color, Action done)
    {
        string key = PlayManager.Instance.GetKeyFromLetterAndColor(letter, color);
        Spawn("MissingAnim", wrongCards, key).GetComponent<MissingAnimObject>().SetContent(color, letter);
        Transform minus = Spawn("FailedAnim", anims, "Minus", content.Find("Tries"));
        minus.GetComponent<FailedAnimObject>().SetContent((SpaceColor)color);
        ShowCounts();
        if (exercise.is_ExerciseRightWrongAudioPlay)
        {
            SoundManager.PlayWrong();
        }
        After(StepTime, () =>
        {
            Destroy(minus.gameObject);
            Call(done);
        });
    }

    public void HighlightWrong(string key)
    {
        wrongCards.Find(key).GetComponent<Animator>().SetBool("Highlight", true);
    }

    /// <summary>
    /// A card of a letter the word already shows makes that letter big until the table has none.
    /// </summary>
    public void SpaceBigRight(int index, string letter)
    {
        slots[index].localScale = new Vector3(1.2f, 1.2f, 1);
    }

    public void SpaceSmallRight(int index)
    {
        slots[index].localScale = Vector3.one;
    }

    /// <summary>
    /// Shows the letters still missing at these places in black, for a hint or a failed exercise.
    /// </summary>
    public void TurnBlack(List<int> indexes)
    {
        foreach (int i in indexes)
        {
            Image letter = slots[i].Find("Image").GetComponent<Image>();
            letter.sprite = Letters[exercise.En[i].ToString().ToUpper()];
            letter.color = Color.black;
            letter.gameObject.SetActive(true);
        }
    }

    public void LockScreen()
    {
        hint.interactable = false;
        pause.interactable = false;
    }

    public void UpdateCountDown(bool limited, int total, int time)
    {
        if (limited)
        {
            countDown.text = string.Format("倒计时{0}", time);
        }
    }

    public void ShowClearTableAnim()
    {
        clearTable.SetActive(true);
    }

    public void HideClearTableAnim()
    {
        clearTable.SetActive(false);
    }

    public void HideMissingAndSpace(Action done)
    {
        foreach (Transform slot in slots)
        {
            Missing missing = slot.GetComponent<Missing>();
            if (missing != null)
            {
                missing.HideAnim();
            }
        }
        After(StepTime, () =>
        {
            foreach (Transform slot in slots)
            {
                Missing missing = slot.GetComponent<Missing>();
                if (missing != null)
                {
                    missing.HideAnimDone();
                }
            }
            ClearExercise();
            Call(done);
        });
    }

    /// <summary>
    /// The found letters light up in their colours, then the word is spelled and said as the
    /// exercise's audio flags say: first is called after the spelling (for a one-letter word,
    /// its sound), second after the word of a longer one.
    /// </summary>
    public void ExercisePass(Action first, Action second)
    {
        ShowScores();
        foreach (int i in exercise.HideIndex)
        {
            string letter = exercise.En[i].ToString();
            Spawn("CorrectAnim", anims, "Correct" + i, slots[i]).GetComponent<CorrectAnimObject>().SetContent((int)slots[i].GetComponent<Missing>().Color, letter);
        }
        List<string> spelling = new List<string>();
        if (exercise.En.Length == 1)
        {
            if (exercise.is_ExerciseRightPerLetterAudioPlay || exercise.is_ExerciseWordAudioPlay)
            {
                spelling.Add(exercise.EnSound);
            }
        }
        else if (exercise.is_ExerciseRightPerLetterAudioPlay)
        {
            foreach (char c in exercise.En)
            {
                spelling.Add(LetterSound(c.ToString()));
            }
        }
        List<string> said = new List<string>();
        if (exercise.En.Length > 1 && exercise.is_ExerciseWordAudioPlay)
        {
            said.Add(exercise.EnSound);
        }
        PlaySounds(spelling, () =>
        {
            Call(first);
            PlaySounds(said, () => Call(second));
        });
    }

    /// <summary>
    /// Shows the answer (TurnBlack has revealed it) and says the word, then calls done.
    /// </summary>
    public void ExerciseFailed(Action done)
    {
        ShowScores();
        exerciseFailed.SetActive(true);
        exerciseFailed.GetComponent<Text>().text = string.Format("正确答案：{0}", exercise.En);
        List<string> said = new List<string>();
        if (exercise.is_ExerciseWordAudioPlay)
        {
            said.Add(exercise.EnSound);
        }
        PlaySounds(said, () =>
        {
            exerciseFailed.SetActive(false);
            Call(done);
        });
    }

    /// <summary>
    /// The badge's points fly from the badge to the score; done adds them, so the flight outlives
    /// the exercise.
    /// </summary>
    public void ShowAchievementAnim(Vector3 from, int score, Action done)
    {
        Transform plus = Spawn("PassAnim", content, "Achievement");
        plus.position = from;
        plus.GetComponent<PassAnimObject>().SetContent(SpaceColor.Red, score);
        LeanTween.move(plus.gameObject, content.Find("Score").position, StepTime).onComplete = () =>
        {
            Destroy(plus.gameObject);
            Call(done);
            ShowScores();
        };
    }

    public void ShowPass()
    {
        playing = false;
        PlayManager pm = PlayManager.Instance;
        passPanel.SetActive(true);
        SetText("Content/PassPanel/Text", pm.IsTest
            ? string.Format("测试通过！红{0} 蓝{1}", pm.RedScore, pm.BlueScore)
            : string.Format("闯关成功！得分{0}", pm.Score));
        passPanel.transform.Find("Next").gameObject.SetActive(pm.HasNextLevel());
    }

    public void ShowFailed()
    {
        playing = false;
        PlayManager pm = PlayManager.Instance;
        failedPanel.SetActive(true);
        SetText("Content/FailedPanel/Text", string.Format("闯关失败，得分{0}，需要{1}分", pm.Score, pm.GetCurrentLevel().PassScore));
    }

    public void Hide()
    {
        shown++;
        playing = false;
        content.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the level or review again from its start.
    /// </summary>
    public void OnPauseRestart()
    {
        shown++;
        playing = false;
        ClearExercise();
        PlayManager.Instance.Restart();
    }

    private void ShowCounts()
    {
        PlayManager pm = PlayManager.Instance;
        SetText("Content/Tries", string.Format("机会{0}", pm.WrongLimits));
        SetText("Content/Hint/Text", string.Format("提示{0}", pm.RemainHint));
    }

    private void ShowScores()
    {
        PlayManager pm = PlayManager.Instance;
        SetText("Content/Score", string.Format("得分{0}", pm.Score));
        SetText("Content/RedScore", string.Format("红{0}", pm.RedScore));
        SetText("Content/BlueScore", string.Format("蓝{0}", pm.BlueScore));
        if (!pm.IsTest && pm.GetCurrentLevel().TotalScore > 0)
        {
            scoreBar.value = (float)pm.Score / pm.GetCurrentLevel().TotalScore;
        }
    }

    /// <summary>
    /// Takes the slots, wrong cards and views of the last exercise away.
    /// </summary>
    private void ClearExercise()
    {
        foreach (Transform parent in new Transform[] { word, anims, wrongCards })
        {
            foreach (Transform child in parent)
            {
                Destroy(child.gameObject);
            }
        }
        slots.Clear();
        ActiveChildren(false, pausePanel.transform, passPanel.transform, failedPanel.transform, clearTable.transform, exerciseFailed.transform);
    }

    /// <summary>
    /// A copy of a template, under parent, at the place of another object when one is given.
    /// </summary>
    private Transform Spawn(string template, Transform parent, string name, Transform at = null)
    {
        GameObject go = Instantiate(templates.Find(template).gameObject, parent);
        go.name = name;
        if (at != null)
        {
            go.transform.position = at.position;
        }
        return go.transform;
    }

    private void PlaySounds(List<string> paths, Action done)
    {
        if (paths.Count == 0)
        {
            After(StepTime, done);
            return;
        }
        int at = shown;
        YJAudioManager.Instance.PlayLettersAndWord(paths, null, () =>
        {
            if (at == shown) done();
        });
    }

    /// <summary>
    /// Runs action after delay unless another exercise was shown meanwhile.
    /// </summary>
    private void After(float delay, Action action)
    {
        int at = shown;
        YJScheduleManager.Instance.RunAfterTime(delay, o =>
        {
            if (at == shown) action();
        });
    }

    private static void Call(Action done)
    {
        if (done != null)
        {
            done();
        }
    }

    private static string LetterSound(string letter)
    {
        return string.Format("Sounds/En/Letters/{0}.mp3", letter.ToUpper());
    }
}
