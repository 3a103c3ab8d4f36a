using UnityEngine;

/// <summary>
/// Every sound of the game, played through YJAudioManager.
/// </summary>
public static class SoundManager
{
    public static void StopBg() { }
    public static void PlayStartLevelSound() { }
    public static void PlaySeconds() { }
    public static void StopSeconds() { }
    public static void PlayEnCh(string path) { }
    public static void PlayCurrentSound(string chSound, string enSound, bool isAdvance) { }
    public static void PlayAlreadyTake() { }
    public static void PlayExerciseFailed() { }
    public static void PlayLevelFailed() { }
    public static void PlayLevelPass() { }
    public static void PlayUnlock() { }
    public static void PlayLevelButtonPass() { }
    public static void PlayLevelButtonUnlock() { }
    public static void PlaySelectionBg() { }
    public static void StopSelectionBg() { }
    public static void PlayButtonClick() { }
    public static void PlayShowPanel() { }
}
