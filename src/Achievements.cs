/*
 * Plays a milestone reward when the count of correct exercises hits one of nine keys (2 and 4
 * through 11). Three tables share those keys and give the badge sprite, the points and the sound.
 * ShowAchievement waits one second, then shows the badge and plays its sound. After another second
 * it hides the badge and has PlayPanel animate the points from the badge's position. When that
 * animation ends, the points go to PlayManager and done runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class Achievements : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it must not be read before this object wakes.
    /// </summary>
    public static Achievements Instance;

    public Sprite[] AchievementSprites;

    Image image;


    /// <summary>
    /// Maps a correct-exercise count to an index into AchievementSprites, so that array needs at
    /// least nine entries.
    /// </summary>
    Dictionary<int, int> spriteIndex = new Dictionary<int, int>
    {
        { 2, 0 },
        { 4, 1 },
        { 5, 2 },
        { 6, 3 },
        { 7, 4 },
        { 8, 5 },
        { 9, 6 },
        { 10, 7 },
        { 11, 8 }
    };

    /// <summary>
    /// Points awarded per milestone; for example, 7 correct gives 6 points.
    /// </summary>
    Dictionary<int, int> scores = new Dictionary<int, int>
    {
        { 2, 3 },
        { 4, 5 },
        { 5, 5 },
        { 6, 5 },
        { 7, 6 },
        { 8, 6 },
        { 9, 8 },
        { 10, 8 },
        { 11, 10 }
    };
    /// <summary>
    /// Sound names that become a path, so a count of 7 plays "Sounds/m0029.mp3".
    /// </summary>
    Dictionary<int, string> sounds = new Dictionary<int, string>
    {
        { 2, "m0025" },
        { 4, "m0026" },
        { 5, "m0027" },
        { 6, "m0028" },
        { 7, "m0029" },
        { 8, "m0030" },
        { 9, "m0031" },
        { 10, "m0032" },
        { 11, "m0033" }
    };
    void Awake()
    {
        Instance = this;
    }
	// Use this for initialization
	void Start () {
        image = transform.Find("Image").GetComponent<Image>();
    }
    public bool ShouldShowAchievement(int correctExercises)
    {
        // Counts outside the table, such as 1 or 3, get no achievement.
        return spriteIndex.ContainsKey(correctExercises);
    }

    public void ShowAchievement(int correctExercises, Action done)
    {
        // Test and extra modes return here without calling done, so any caller waiting on that
        // callback is never resumed.
        if (PlayManager.Instance.IsTest ||
            PlayManager.Instance.IsExtra)
        {
            return;
        }
        if (!spriteIndex.ContainsKey(correctExercises))
        {
            return;
        }

        // Moving the object to the end of its parent's children draws it above the other UI.
        transform.SetAsLastSibling();
        YJScheduleManager.Instance.RunAfterTime(1f, o =>
        {
            image.sprite = AchievementSprites[spriteIndex[correctExercises]];
            image.gameObject.SetActive(true);

            YJAudioManager.Instance.PlayOnce(string.Format("Sounds/{0}.mp3",
                sounds[correctExercises]),3);

            YJScheduleManager.Instance.RunAfterTime(1f, o2 =>
            {
                image.gameObject.SetActive(false);
                PlayPanel.Instance.ShowAchievementAnim(
                    image.GetComponent<RectTransform>().position,
                    scores[correctExercises],
                    () =>
                    {
                        // The score is added only after PlayPanel's animation finishes, so it is
                        // never added if that callback never fires.
                        PlayManager.Instance.AddAchievementScore(scores[correctExercises]);
                        if (null != done)
                        {
                            done();
                        }
                    });
            });
        });
    }
}
