/*
 * Plays the game's sounds through YJAudioManager. One-shot effects go straight to PlayOnce, while
 * music loops and the seconds tick are placed on named child objects of the audio manager so that
 * each can be stopped on its own. Loop always stops its holder before starting again, and Holder
 * creates a missing child on first use, so stopping a holder that never played creates it and
 * finds no sources.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every sound of the game, played through YJAudioManager.
/// </summary>
public static class SoundManager
{
    const string StartLevel = "Sounds/m0001.mp3";
    const string Seconds = "Sounds/m0002.mp3";
    const string AlreadyTake = "Sounds/m0003.mp3";
    const string ExerciseFailed = "Sounds/m0004.mp3";
    const string LevelFailed = "Sounds/m0005.mp3";
    const string LevelPass = "Sounds/m0006.mp3";
    const string Unlock = "Sounds/m0007.mp3";
    const string LevelButtonPass = "Sounds/m0008.mp3";
    const string LevelButtonUnlock = "Sounds/m0009.mp3";
    const string SelectionBg = "Sounds/m0010.mp3";
    const string ButtonClick = "Sounds/m0011.mp3";
    const string ShowPanel = "Sounds/m0012.mp3";
    const string Right = "Sounds/m0013.mp3";
    const string Wrong = "Sounds/m0014.mp3";

    /// <summary>
    /// The level's music loops on this holder under the audio manager, so StopBg stops it alone.
    /// </summary>
    public static void StopBg() { Stop("Bg"); }
    public static void PlayStartLevelSound() { Loop("Bg", StartLevel); }
    /// <summary>
    /// The tick goes to the Seconds holder, so StopSeconds, which stops and destroys the
    /// AudioSources there, can end it without touching other sounds.
    /// </summary>
    public static void PlaySeconds() { YJAudioManager.Instance.PlayOnce(Seconds, 1, Holder("Seconds")); }
    public static void StopSeconds() { Stop("Seconds"); }
    public static void PlayEnCh(string path) { YJAudioManager.Instance.PlayOnce(path, 1); }

    /// <summary>
    /// Primer words are said in Chinese, then in English; advance words in English alone.
    /// </summary>
    public static void PlayCurrentSound(string chSound, string enSound, bool isAdvance)
    {
        YJAudioManager.Instance.PlayLettersAndWord(isAdvance ? new List<string> { enSound } : new List<string> { chSound, enSound });
    }
    public static void PlayAlreadyTake() { YJAudioManager.Instance.PlayOnce(AlreadyTake, 1); }
    public static void PlayExerciseFailed() { YJAudioManager.Instance.PlayOnce(ExerciseFailed, 1); }
    public static void PlayLevelFailed() { YJAudioManager.Instance.PlayOnce(LevelFailed, 1); }
    public static void PlayLevelPass() { YJAudioManager.Instance.PlayOnce(LevelPass, 1); }
    public static void PlayUnlock() { YJAudioManager.Instance.PlayOnce(Unlock, 1); }
    public static void PlayLevelButtonPass() { YJAudioManager.Instance.PlayOnce(LevelButtonPass, 1); }
    public static void PlayLevelButtonUnlock() { YJAudioManager.Instance.PlayOnce(LevelButtonUnlock, 1); }
    public static void PlaySelectionBg() { Loop("SelectionBg", SelectionBg); }
    public static void StopSelectionBg() { Stop("SelectionBg"); }
    /// <summary>
    /// ButtonClick, Right and Wrong pass no volume-like second argument, so they take PlayOnce's
    /// default for it.
    /// </summary>
    public static void PlayButtonClick() { YJAudioManager.Instance.PlayOnce(ButtonClick); }
    public static void PlayShowPanel() { YJAudioManager.Instance.PlayOnce(ShowPanel, 1); }
    public static void PlayRight() { YJAudioManager.Instance.PlayOnce(Right); }
    public static void PlayWrong() { YJAudioManager.Instance.PlayOnce(Wrong); }

    static void Loop(string holder, string path)
    {
        // Clearing the holder first makes a repeated call restart the music instead of layering a
        // second copy over it.
        Stop(holder);
        YJAudioManager.Instance.PlayLoop(path, Holder(holder));
    }

    static void Stop(string holder)
    {
        foreach (AudioSource source in Holder(holder).GetComponents<AudioSource>())
        {
            source.Stop();
            // The source is destroyed, not only stopped, so the holder does not collect idle
            // sources across calls.
            Object.Destroy(source);
        }
    }

    static Transform Holder(string name)
    {
        // Transform.Find without a slash looks only at direct children, so each holder name must
        // be unique under the audio manager.
        Transform t = YJAudioManager.Instance.transform.Find(name);
        if (t == null)
        {
            t = new GameObject(name).transform;
            t.SetParent(YJAudioManager.Instance.transform, false);
        }
        return t;
    }
}
