/*
 * Runs one play session of a primer or advance level, or a test. It preloads exercise pictures,
 * then steps through the exercises one at a time. For each exercise it matches letters reported by
 * LetterDetection against the exercise's hidden letters, keeps score and drives PlayPanel.
 * StartPlay and StartTest set the mode and call Restart, which picks a loader; the loader's
 * callback starts the first exercise once all pictures are loaded. While an exercise runs, the
 * Countdown and Detection coroutines poll only when ExerciseReady is set and play is not paused.
 * After the pass or fail animation, CheckNextExerise waits for a clear table and starts the next
 * exercise; normal levels end on a pass-score check, and tests repeat until red or blue score
 * reaches 100.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayManager : MonoBehaviour {

	/// <summary>
	/// Singleton backing field, assigned only by the getter below, which creates a new GameObject
	/// carrying this component on first access.
	/// </summary>
	private static PlayManager instance;
	public static PlayManager Instance {
		get {
			if (instance == null) {
				GameObject g = new GameObject ("Play Manager");
				instance = g.AddComponent<PlayManager> ();
			}
			return instance;
		}
	}
	/// <summary>
	/// Sprite cache keyed by PicPath, filled by AppendExerciseRotine and read by GetImageSprite;
	/// nothing here clears it, so entries persist across levels.
	/// </summary>
	private Dictionary<string, Sprite> exerciseImages = new Dictionary<string, Sprite> ();
	public LevelType Type;
	public int LevelIndex;
	public bool ExerciseReady;
	public int RemainHint;
	public int RemainExercises;
	public bool IsTest;
	public bool IsExtra;
	public int Score;
	public int RedScore;
	public int BlueScore;
	public bool IsOk;
	public bool IsPause;

	public int Letters;
	public int FinishedLetters;
	/// <summary>
	/// LetterArray and the lists below run parallel to the letters of the current En. For example,
	/// "cat" with HideIndex {1} gives LetterArray [-,A,-], IndentifiedLetterArray [C,-,T] and
	/// FirstDontIndentifiedLetterArray [C,-,T]; after "A" is detected, LetterArray becomes all "-"
	/// and IndentifiedLetterArray becomes [C,A,T].
	/// </summary>
	public List<string> LetterArray;
	public List<string> IndentifiedLetterArray;
	public List<string> FirstDontIndentifiedLetterArray;
	public List<string> IndentifiedShowedLetterArray;
	public int WrongLimits;
	public List<string> WrongLetters;
	public List<string> WrongShowedLetters;	
	/// <summary>
	/// Seconds left for a timed exercise, lowered by Countdown; 0 when the exercise is untimed.
	/// </summary>
	public int Time;

	public bool ShowNextLevel;
	public LevelType NextLevelType;
	public int NextLevelIndex;
	public Level level;
	private int currentExerciseIndex;
	public Exercise currentExercise;
	/// <summary>
	/// Per-exercise score buffers: index 0 is red and 1 is blue (tests only), and 2 is Score
	/// (normal play only); the add buffer is applied on pass and the subtract buffer on fail.
	/// </summary>
	private int[] subtractScoreBuff = new int[]{ 0, 0, 0 };
	private int[] addScoreBuff = new int[]{ 0, 0, 0 };
	/// <summary>
	/// Set by ShowHint; it blocks AddScore and stops CheckNextExerise from advancing, so the hinted
	/// exercise is played again.
	/// </summary>
	private bool hinted;
	private List<Exercise> testExercises = new List<Exercise> ();
	/// <summary>
	/// Chooses the primer test set: 1, 2 or 3; any other value keeps the previous testExercises.
	/// </summary>
	public int primerTestMode = 1;
	private bool isHardTest;

	/// <summary>
	/// Streak of clean passes; reset by a hint, a new wrong letter or Restart, and passed to
	/// Achievements to decide whether to show one.
	/// </summary>
	private int achievement;
	private bool isAchievementIncrease;
	public Exercise GetCurrentExercise(){
		return currentExercise;
	}
	public Level GetCurrentLevel(){
		return level;
	}
	/// <summary>
	/// Starts a normal level; index is the zero-based position in the primer or advance Levels
	/// list.
	/// </summary>
	public void StartPlay(LevelType type, int index){
		LoadingPanel.ShowLoading ();
		LetterDetection.Instance.StartDetection ();
		Type = type;
		IsTest = false;
		IsExtra = false;
		LevelIndex = index;
		ResetScore ();
		Restart ();
	}

	/// <summary>
	/// isHard is read only for advance tests and primerMode only for primer tests; LevelIndex is
	/// left as it was.
	/// </summary>
	public void StartTest(LevelType type, bool isHard = false, int primerMode = 1){
		LoadingPanel.ShowLoading ();
		LetterDetection.Instance.StartDetection ();
		Type = type;
		IsTest = true;
		isHardTest = isHard;
		primerTestMode = primerMode;
		ResetScore ();
		Restart ();
	}

	public void EnfPlay(){
	}

	public void Pause(){
		IsPause = true;
		LetterDetection.Instance.Pause ();
	}

	public void Resume(){
		IsPause = false;
		LetterDetection.Instance.Resume ();
	}

	/// <summary>
	/// Stops the named coroutines from any earlier exercise before loading; a Type that is neither
	/// Primer nor Advance loads nothing.
	/// </summary>
	public void Restart(){
		SoundManager.StopBg ();
		StopCoroutine ("Countdown");
		StopCoroutine ("Detection");
		ResetScore ();
		Resume ();
		achievement = 0;
		ShowNextLevel = false;
		if (Type == LevelType.Primer) {
			if (IsTest) {
				StartPrimerTest ();
			} else {
				StartPrimerLevel ();
			}
		}else if (Type == LevelType.Advance) {
			if (IsTest) {
				StartAdvanceTest ();
			} else {
				StartAdvanceLevel ();
			}
		}
	}

	/// <summary>
	/// Any Type other than Primer returns to the advance chapter.
	/// </summary>
	public void BackToLevel(){
		SoundManager.StopBg ();
		LetterDetection.Instance.EndDetection ();
		if (Type == LevelType.Primer) {
			PlayPanel.Instance.Hide ();
			ChapterSelection.Instance.OpenPrimer ();
		} else {
			PlayPanel.Instance.Hide ();
			ChapterSelection.Instance.OpenAdvance ();
		}
	}
	public void BackToChapter(){
		SoundManager.StopBg ();
		LetterDetection.Instance.EndDetection ();
		PlayPanel.Instance.Hide ();
		ChapterSelection.Instance.Show ();
	}

	/// <summary>
	/// Builds the wrong-letter key, e.g. "A" with color 1 gives "A_1", so the same letter in each
	/// color is tracked separately.
	/// </summary>
	public string GetKeyFromLetterAndColor(string letter, int color){
		return string.Format ("{0}_{1}", letter, color);
	}

	/// <summary>
	/// A path that is not cached throws on lookup; the exception is logged and null is returned.
	/// </summary>
	public Sprite GetImageSprite(string picPath){
		try{
			return exerciseImages[picPath];
		}catch(System.Exception){
			Debug.LogError(string.Format("Getting sprite error while getting {0}", picPath));
			return null;
		}
	}

	/// <summary>
	/// Does nothing when no hints remain or the exercise already shows every letter; otherwise it
	/// ends the streak and blacks out the still-hidden letters.
	/// </summary>
	public void ShowHint(){
		if (RemainHint == 0) {
			return;
		}
		if (currentExercise.ShowAll) {
			return;
		}
		isAchievementIncrease = false;
		achievement = 0;
		RemainHint --;
		hinted = true;
		PlayPanel.Instance.TurnBlack (FindAllRemainLetter ());
	}

	/// <summary>
	/// Example: with 5 levels, LevelIndex 3 gives 4 &lt; 5, so true; LevelIndex 4 gives false.
	/// Tests and extras never have a next level.
	/// </summary>
	public bool HasNextLevel(){
		if (IsTest || IsExtra) {
			return false;
		}
		if (Type == LevelType.Primer) {
			return LevelIndex + 1 < DataStore.Instance.GetPrimer().Levels.Count;
		}else if(Type == LevelType.Advance){
			return LevelIndex + 1 < DataStore.Instance.GetAdvance ().Levels.Count;
		}
		return false;
	}

	public void StartNextLevel(){
		if (!HasNextLevel ()) {
			return;
		}
		StartPlay (Type, LevelIndex + 1);
	}
	private void ResetScore(){
		Score = RedScore = BlueScore = 0;
		IsOk = false;
	}
	/// <summary>
	/// Orders the exercises before counting them; the callback runs only after AppendExerciseRotine
	/// has gone through every picture.
	/// </summary>
	private void StartPrimerLevel(){
		level = DataStore.Instance.GetPrimer ().Levels [LevelIndex];
		level.OrderActualExercises ();
		RemainHint = level.HintAmount;
		RemainExercises = level.ActualExercises.Count;
		currentExerciseIndex = 0;
		AppendExerciseResources (level.ActualExercises, () => {
			SoundManager.PlayStartLevelSound();
			StartNomrlExercise ();
			LoadingPanel.LoadingDone ();
		});
	}

	private void StartAdvanceLevel(){
		level = DataStore.Instance.GetAdvance ().Levels [LevelIndex];
		level.OrderActualExercises ();
		RemainHint = level.HintAmount;
		RemainExercises = level.ActualExercises.Count;
		currentExerciseIndex = 0;
		AppendExerciseResources (level.ActualExercises, () => {
			SoundManager.PlayStartLevelSound();
			StartNomrlExercise ();
			LoadingPanel.LoadingDone ();
		});
	}

	/// <summary>
	/// Shuffles the chosen set in place, so the order differs each time a test starts.
	/// </summary>
	private void StartPrimerTest(){
		if (primerTestMode == 1) {
			testExercises = DataStore.Instance.GetPrimer26ABCTest ();
		} else if (primerTestMode == 2) {
			testExercises = DataStore.Instance.GetPrimerNormalTest ();
		} else if (primerTestMode == 3) {
			testExercises = DataStore.Instance.GetPrimerTest ();
		}
		ListUtil.Shuffle<Exercise> (testExercises);

		currentExerciseIndex = 0;
		AppendExerciseResources (testExercises, () => {
			SoundManager.PlayStartLevelSound();
			StartTestExercise ();
			LoadingPanel.LoadingDone ();
		});
	}

	/// <summary>
	/// Tests allow no hints because RemainHint is forced to 0.
	/// </summary>
	private void StartTestExercise(){
		hinted = false;
		RemainHint = 0;
		currentExercise = testExercises [currentExerciseIndex];
		StartExercise ();
	}

	private void StartAdvanceTest(){
		testExercises = isHardTest ? DataStore.Instance.GetAdvanceHardTest () : DataStore.Instance.GetAdvanceNormalTest ();
		ListUtil.Shuffle<Exercise>(testExercises);

		currentExerciseIndex = 0;
		AppendExerciseResources (testExercises, () => {
			SoundManager.PlayStartLevelSound();
			StartTestExercise ();
			LoadingPanel.LoadingDone ();
		});
	}

	/// <summary>
	/// RemainExercises includes the current exercise, e.g. 10 exercises at index 3 gives 7.
	/// </summary>
	private void StartNomrlExercise(){
		hinted = false;
		RemainExercises = level.ActualExercises.Count - currentExerciseIndex;
		currentExercise = level.ActualExercises [currentExerciseIndex];
		StartExercise ();
	}

	/// <summary>
	/// CalculateHideIndex must run before the loop below reads HideIndex. All per-exercise lists,
	/// limits and buffers are rebuilt before PlayPanel is told to start.
	/// </summary>
	private void StartExercise(){
		ExerciseReady = false;
		currentExercise.CalculateHideIndex ();
		Letters = currentExercise.En.Length;
		FinishedLetters = 0;
		LetterArray = new List<string> ();
		IndentifiedLetterArray = new List<string> ();
		FirstDontIndentifiedLetterArray = new List<string> ();
		IndentifiedShowedLetterArray = new List<string> ();
		WrongLimits = currentExercise.WrongLimit;
		WrongLetters = new List<string> ();
		WrongShowedLetters = new List<string> ();
		Time = currentExercise.LimitedTime ? currentExercise.Time : 0;

		isAchievementIncrease = true;
		subtractScoreBuff = new int[]{ 0, 0, 0 };
		addScoreBuff = new int[]{ 0, 0, 0 };
		StopCoroutine ("Countdown");
		if (currentExercise.LimitedTime) {
			StartCoroutine ("Countdown");
		}
		StopCoroutine ("Detection");
		StartCoroutine ("Detection");

		if (currentExercise.LimitedTime) {
			StopCoroutine ("Countdown");
			StartCoroutine ("Countdown");
		}
		StopCoroutine ("Detection");
		StartCoroutine ("Detection");
		// Hidden positions go to LetterArray in upper case; shown positions go to both identified
		// lists.
		for (int i = 0; i < Letters; i++) {
			if (currentExercise.HideIndex.Contains (i)) {
				LetterArray.Add (currentExercise.En [i].ToString ().ToUpper());
				IndentifiedLetterArray.Add ("-");
				FirstDontIndentifiedLetterArray.Add ("-");
			} else {
				LetterArray.Add ("-");
				IndentifiedLetterArray.Add (currentExercise.En [i].ToString ().ToUpper());
				FirstDontIndentifiedLetterArray.Add (currentExercise.En [i].ToString ().ToUpper());
			}
		}

		PlayPanel.Instance.StartExercise (currentExercise);
		PlayCurrentSound ();
	}
	/// <summary>
	///  Append exercise resources.
	/// </summary>
	/// <param name="exercises">Exercises.</param>
	private void AppendExerciseResources(List<Exercise> exercises, System.Action startFirstExercise){
		// Runs the loading as a coroutine, so the exercise starts in a later frame through the
		// callback.
		StartCoroutine (AppendExerciseRotine (exercises, startFirstExercise));
	}

	/// <summary>
	/// Loads only uncached paths that start with "Pictures" and builds centre-pivot sprites from
	/// them. Every fifth item (i = 5, 10, …) reports progress and yields a frame, e.g. 20 exercises
	/// at i = 5 reports 0.25. The callback runs even if some loads failed.
	/// </summary>
	private IEnumerator AppendExerciseRotine(List<Exercise> exercises, System.Action startFirstExercise){
		for (int i = 0; i < exercises.Count; i++) {
			string imgPath = exercises [i].PicPath;
			if (!exerciseImages.ContainsKey (imgPath) && imgPath.StartsWith ("Pictures")) {
				try{
					Texture2D t = (Texture2D)Resources.Load (imgPath, typeof(Texture2D));
					if (t != null) {
						Sprite s = Sprite.Create (t, new Rect (0.0f, 0.0f, t.width, t.height), new Vector2 (0.5f, 0.5f));
						exerciseImages.Add (imgPath, s);
					} else {
						Debug.LogError (string.Format ("Getting sprite error while getting {0}", imgPath));
					}
				}catch{
					Debug.LogError(string.Format("Getting sprite error while getting {0}", imgPath));
				}
			}
			if(i > 0 && i % 5 == 0){
				UpdateProgress(i * 1.0f / exercises.Count);
				yield return null;
			}
		}
		if (startFirstExercise != null) {
			startFirstExercise.Invoke ();
		}
	}
	private void UpdateProgress(float progress){
		LoadingPanel.SetProgress (progress);
	}
	/// <summary>
	/// Lowers Time once per second only while the exercise is ready and unpaused; paused frames
	/// yield without counting. From 5 down it plays the seconds sound each tick, and at 0 it fails
	/// the exercise and ends.
	/// </summary>
	IEnumerator Countdown(){
		while (true) {
			if (IsPause || !ExerciseReady) {
				yield return null;
				continue;
			}
			Time --;
			PlayPanel.Instance.UpdateCountDown(currentExercise.LimitedTime, currentExercise.Time, Time);
			if (Time <= 5) {
				SoundManager.PlaySeconds ();
			}
			if (Time <= 0) {
				PlayPanel.Instance.UpdateCountDown(currentExercise.LimitedTime, currentExercise.Time, Time);
				ExerciseFailed ();
				ShowExerciseFailedAnim ();
				break;
			}
			yield return new WaitForSeconds (1);
		}
	}
	/// <summary>
	/// Polls detection every ready frame and waits an extra 0.05 s after a frame in which letters
	/// were reported.
	/// </summary>
	IEnumerator Detection(){
		while (true) {
			if (IsPause || !ExerciseReady) {
				yield return null;
				continue;
			}
			if (DetectLetter ()) {
				yield return new WaitForSeconds (0.05f);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Returns whether any letter was reported. When none is reported, or none of those reported is
	/// among the initially shown letters, it resets SpaceSmallRight at every position.
	/// </summary>
	bool DetectLetter(){
		bool detected = LetterDetection.Instance.Letters != null && LetterDetection.Instance.Letters.Count > 0;
		if (!detected) {
			for (int i = 0; i < IndentifiedLetterArray.Count; i++) {
				PlayPanel.Instance.SpaceSmallRight (i);
			}
			return false;
		}
		for (int i = 0; i < LetterDetection.Instance.Letters.Count; i++) {
			MyLetterObject letterObj = LetterDetection.Instance.Letters [i];
			if (letterObj == null) {
				continue;
			}
			string letter = letterObj.Letter;
			int color = letterObj.Color;
			Detected (letter, color);
		}
		if (!CheckShiBieLettersIsContainKey ()) {
			for (int i = 0; i < IndentifiedLetterArray.Count; i++) {
				PlayPanel.Instance.SpaceSmallRight (i);
			}
		}
		return true;
	}

	/// <summary>
	/// True when any reported letter appears in FirstDontIndentifiedLetterArray, the letters shown
	/// from the start.
	/// </summary>
	private bool CheckShiBieLettersIsContainKey(){
		for (int i = 0; i < LetterDetection.Instance.Letters.Count; i++) {
			MyLetterObject letterObj = LetterDetection.Instance.Letters [i];
			if (letterObj == null) {
				continue;
			}
			string letter = letterObj.Letter;
			if (FirstDontIndentifiedLetterArray.Contains (letter)) {
				return true;
			}
		}
		return false;
	}

	private bool DetectLetterOnly(){
		return LetterDetection.Instance.Letters != null && LetterDetection.Instance.Letters.Count > 0;
	}

	/// <summary>
	/// Handles one reported letter in four cases, checked in order: still-hidden letter,
	/// already-visible letter, repeated wrong letter, new wrong letter. Comparison is exact, and
	/// stored letters are upper case.
	/// </summary>
	void Detected(string key, int color){
		if (!ExerciseReady) {
			return;
		}
		Debug.LogWarning (string.Format ("Letter is {0}, color is {1}", key, color == 0 ? "Red" : "Blue"));
		if (LetterArray.Contains (key)) {
			// Every hidden position with this letter is filled at once, e.g. one "O" finishes both
			// hidden O's of "BOOK", each adding 2 to the buffer. Only the position that reaches
			// HideIndex.Count gets the pass-animation callback, and ExercisePass clears
			// ExerciseReady, so later reports return early.
			List<int> indexes = FindAllMatch (LetterArray, key);
			for (int i = 0; i < indexes.Count; i++) {
				int index = indexes [i];
				LetterArray [index] = "-";
				IndentifiedLetterArray [index] = key;
				FinishedLetters ++;
				AddScoreBuff (color);
				if (FinishedLetters == currentExercise.HideIndex.Count) {
					ExercisePass ();
				}
				PlayPanel.Instance.Right (index, key, color, FinishedLetters == currentExercise.HideIndex.Count ? () => {ShowExercisePassAnim();} : (System.Action)null);
			}
		} else if(IndentifiedLetterArray.Contains(key)){
			// Highlights the initially shown positions holding the letter and remembers that it
			// was shown.
			List<int> indexes = FindAllMatch (FirstDontIndentifiedLetterArray, key);
			for (int i = 0; i < indexes.Count; i++) {
				int index = indexes [i];
				PlayPanel.Instance.SpaceBigRight (index, key);
			}
			if (!IndentifiedShowedLetterArray.Contains (key)) {
				IndentifiedShowedLetterArray.Add (key);
			}
		} else if(WrongLetters.Contains( GetKeyFromLetterAndColor(key, color))){
			PlayPanel.Instance.HighlightWrong (GetKeyFromLetterAndColor(key, color));
			// The "already taken" sound plays once per key in each exercise, while the highlight
			// repeats.
			if (!WrongShowedLetters.Contains (GetKeyFromLetterAndColor(key, color))) {
				SoundManager.PlayAlreadyTake ();
				WrongShowedLetters.Add (GetKeyFromLetterAndColor(key, color));
			}
		} else {
			// A new wrong letter uses up one allowed mistake; when WrongLimits reaches 0 the
			// exercise fails, and Wrong gets the fail animation as its callback.
			isAchievementIncrease = false;
			achievement = 0;
			WrongLimits --;
			WrongLetters.Add (GetKeyFromLetterAndColor(key, color));
			SubtractScoreBuff (color);
			if (WrongLimits <= 0) {
			    ExerciseFailed ();
			} 
			PlayPanel.Instance.Wrong (key, color, WrongLimits <= 0 ? () => { ShowExerciseFailedAnim(); } : (System.Action)null);
		}

	}

	/// <summary>
	/// After a 0.5 s delay it grows the streak only for clean passes in normal play.
	/// CheckNextExerise is then passed as PlayPanel.ExercisePass's first or second argument, or as
	/// the achievement callback, depending on whether an achievement shows and whether En has one
	/// letter.
	/// </summary>
	private void ShowExercisePassAnim(){
		YJScheduleManager.Instance.RunAfterTime (0.5f,
			(object o) => {
				if(isAchievementIncrease && !IsTest && !IsExtra){
					achievement ++;
				}
				if (Achievements.Instance.ShouldShowAchievement (achievement)) {
					Achievements.Instance.ShowAchievement(achievement, () => {
						if(currentExercise.En.Length == 1){
							CheckNextExerise();
						}
					});
					if(currentExercise.En.Length > 1){
						PlayPanel.Instance.ExercisePass (null, () => {
							CheckNextExerise();
						});
					}else{
						PlayPanel.Instance.ExercisePass (null, null);
					}
				}else if(currentExercise.En.Length > 1){
					PlayPanel.Instance.ExercisePass (() => {}, () => {
						CheckNextExerise();
					});
				}else{
					PlayPanel.Instance.ExercisePass (() => {
						CheckNextExerise();
					}, null);
				}
			}, null);
	}

	/// <summary>
	/// Clearing ExerciseReady here stops both coroutines from acting and blocks further input.
	/// </summary>
	private void ExercisePass(){
		Debug.LogWarning ("Exercise pass");
		ExerciseReady = false;
		AddScore ();
		SoundManager.StopSeconds ();
		PlayPanel.Instance.LockScreen ();
	}

	/// <summary>
	/// A hinted exercise earns nothing; all three scores are clamped at 0.
	/// </summary>
	private void AddScore(){
		if (hinted) {
			return;
		}
		RedScore += addScoreBuff[0];
		BlueScore += addScoreBuff[1];
		Score += addScoreBuff[2];
		if(RedScore < 0){
			RedScore = 0;
		}
		if(BlueScore < 0){
			BlueScore = 0;
		}
		if(Score < 0){
			Score = 0;
		}
	}

	public void AddAchievementScore(int score){
		Score += score;
	}

	/// <summary>
	/// Each wrong letter costs 1, on the letter's color in tests or on Score otherwise.
	/// </summary>
	private void SubtractScoreBuff(int color){
		if (IsTest) {
			if (color == 0) {
				subtractScoreBuff [0] ++;
			} else {
				subtractScoreBuff [1] ++;
			}
		} else {
			subtractScoreBuff [2] ++;
		}
	}
	/// <summary>
	/// Each correct letter is worth 2 on the same channel. Example: 3 correct and 1 wrong, then a
	/// pass, adds 6 to Score, and the subtraction is discarded.
	/// </summary>
	private void AddScoreBuff(int color){
		if (IsTest) {
			if (color == 0) {
				addScoreBuff [0] += 2;
			} else {
				addScoreBuff [1] += 2;
			}
		} else {
			addScoreBuff [2] += 2;
		}
	}
	/// <summary>
	/// Applied only on failure; for instance, 2 correct letters then 3 wrong take 3 from Score and
	/// drop the 4 gained.
	/// </summary>
	private void SubtractScore(){
		RedScore -= subtractScoreBuff[0];
		BlueScore -= subtractScoreBuff[1];
		Score -= subtractScoreBuff [2];
		if(RedScore < 0){
			RedScore = 0;
		}
		if(BlueScore < 0){
			BlueScore = 0;
		}
		if(Score < 0){
			Score = 0;
		}
	}

	/// <summary>
	/// Reveals the remaining hidden letters in black before locking the screen.
	/// </summary>
	private void ExerciseFailed(){
		PlayPanel.Instance.TurnBlack (FindAllRemainLetter());
		ExerciseReady = false;
		SubtractScore ();
		SoundManager.StopSeconds ();
		PlayPanel.Instance.LockScreen ();
	}

	private void ShowExerciseFailedAnim(){
		SoundManager.PlayExerciseFailed ();
		YJScheduleManager.Instance.RunAfterTime (0.5f,
			(object o) => {
				PlayPanel.Instance.ExerciseFailed (() => {
					CheckNextExerise ();
				});
			}, null);
	}

	/// <summary>
	/// In a test, reaching 100 red or blue shows the pass and stops here. Otherwise the index
	/// advances unless a hint was used; an exhausted list ends a normal level, while a test
	/// reshuffles it.
	/// </summary>
	private void CheckNextExerise(){
		if (IsTest && IsTestPass ()) {
			return;
		}
		if(!hinted){
			currentExerciseIndex ++;
		}
		if (!IsTest && level.ActualExercises.Count == currentExerciseIndex) {
			NoMoreExercises ();
			return;
		}
		if (IsTest && testExercises.Count == currentExerciseIndex) {
			NoMoreExercises ();
			return;
		}
		StartCoroutine (ClearTable());
	}

	/// <summary>
	/// Has the side effect of showing the test pass when the threshold is met.
	/// </summary>
	private bool IsTestPass(){
		bool pass = RedScore >= 100 ||  BlueScore >= 100;
		if (pass) {
			TestPass ();
		}
		return pass;
	}

	private void NoMoreExercises(){
		if (!IsTest) {
			NoMoreNormalExercises ();
			return;
		}
		if (IsTest) {
			NoMoreTestExercises ();
			return;
		}
	}

	/// <summary>
	/// Tests have no end through running out of exercises; the set is reshuffled and replayed from
	/// index 0.
	/// </summary>
	private void NoMoreTestExercises(){
		Debug.LogWarning ("No more test Exercise");
		ListUtil.Shuffle<Exercise> (testExercises);
		currentExerciseIndex = 0;
		StartCoroutine (ClearTable());
	}
	/// <summary>
	/// The level passes when Score is at least level.PassScore.
	/// </summary>
	private void NoMoreNormalExercises(){
		int score = Score;
		if (score >= level.PassScore) {
			NormalLevelPass ();
		} else {
			NormalLevelFailed ();
		}
		Debug.LogWarning ("No more primer Exercise");
		Debug.LogWarning (string.Format ("Require score is {0}, Actual score is {1}", level.PassScore, score));
	}

	private void NormalLevelFailed(){
		SoundManager.PlayLevelFailed();
		PlayPanel.Instance.ShowFailed ();
	}

	/// <summary>
	/// Stores LevelIndex + 2 for the level type, e.g. passing index 0 stores 2.
	/// </summary>
	private void NormalLevelPass(){
		if (Type == LevelType.Primer) {
			DataStore.Instance.SetCurrentPrimerIndex (LevelIndex + 2);
		}
		if (Type == LevelType.Advance) {
			DataStore.Instance.SetCurrentAdvanceIndex (LevelIndex + 2);
		}
		SoundManager.PlayLevelPass();
		PlayPanel.Instance.ShowPass ();
	}
	private void TestPass(){
		SoundManager.PlayLevelPass();
		PlayPanel.Instance.ShowPass ();
	}
	/// <summary>
	/// Waits until no letters have been reported for 0.5 s in a row; any report resets the timer
	/// and shows the clear-table animation. The next exercise starts from HideMissingAndSpace's
	/// callback.
	/// </summary>
	IEnumerator ClearTable(){
		float duration = 0.5f;
		float elapsed = 0;
		while(true){
			if (DetectLetterOnly ()) {
				elapsed = 0;
				PlayPanel.Instance.ShowClearTableAnim ();
				yield return null;
				continue;
			}
			elapsed += UnityEngine.Time.deltaTime;
			if(elapsed >= duration){
				break;
			}
			yield return null;
		}
		PlayPanel.Instance.HideClearTableAnim ();
		PlayPanel.Instance.HideMissingAndSpace(() => {
			if (!IsTest) {
				StartNomrlExercise ();
			} else {
				StartTestExercise ();
			}
		});
	}

	/// <summary>
	/// Returns every index whose entry equals m exactly, in ascending order.
	/// </summary>
	private List<int> FindAllMatch(List<string> list, string m){
		List<int> indexes = new List<int> ();
		for (int i = 0; i < list.Count; i++) {
			if (list [i].Equals (m)) {
				indexes.Add (i);
			}
		}
		return indexes;
	}
	/// <summary>
	/// Positions of LetterArray not yet found, which are the entries other than "-".
	/// </summary>
	private List<int> FindAllRemainLetter(){
		List<int> indexes = new List<int> ();
		for (int i = 0; i < LetterArray.Count; i++) {
			if (!LetterArray [i].Equals ("-")) {
				indexes.Add (i);
			}
		}
		return indexes;
	}

	/// <summary>
	/// Records the following level without checking that it exists.
	/// </summary>
	public void SetNextIndex(){
		ShowNextLevel = true;
		NextLevelIndex = LevelIndex + 1;
		NextLevelType = Type;
	}
	public void PlayCurrentEn(){
		SoundManager.PlayEnCh (currentExercise.EnSound);
	}
	public void PlayCurrentCh(){
		SoundManager.PlayEnCh (currentExercise.ChSound);
	}
	/// <summary>
	/// The last argument tells SoundManager whether this is an advance level.
	/// </summary>
	private void PlayCurrentSound(){
		SoundManager.PlayCurrentSound (currentExercise.ChSound, currentExercise.EnSound, Type == LevelType.Advance);
	}
}
