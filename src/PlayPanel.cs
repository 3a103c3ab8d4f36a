using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The play view of a level or a review.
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

    public bool isGameTipsUI;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override IEnumerator InitChildren()
    {
        Progress = 1;
        Inited = true;
        gameObject.SetActive(false);
        yield break;
    }

    public void StartExercise(Exercise exercise) { }
    public void Right(int index, string letter, int color, Action done) { }
    public void Wrong(string letter, int color, Action done) { }
    public void HighlightWrong(string key) { }
    public void SpaceBigRight(int index, string letter) { }
    public void SpaceSmallRight(int index) { }
    public void TurnBlack(List<int> indexes) { }
    public void LockScreen() { }
    public void UpdateCountDown(bool limited, int total, int time) { }
    public void ShowClearTableAnim() { }
    public void HideClearTableAnim() { }
    public void HideMissingAndSpace(Action done) { }
    public void ExercisePass(Action first, Action second) { }
    public void ExerciseFailed(Action done) { }
    public void ShowAchievementAnim(Vector3 from, int score, Action done) { }
    public void ShowPass() { }
    public void ShowFailed() { }
    public void Hide() { }
    public void OnPauseRestart() { }
}
