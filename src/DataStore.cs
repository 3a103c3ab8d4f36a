/*
 * Builds the primer and advance course data from tables served by YJDataManager and keeps the
 * player's 1-based level progress for each course in PlayerPrefs. Init starts a coroutine that
 * loads levels and then their exercises for each course, yielding a frame between steps and
 * raising a progress value callers can poll through GetProgress. Once the data exists, LoadData
 * restores the saved indices and builds the review lists, each gathered from levels the player has
 * already passed. SetCurrentPrimerIndex and SetCurrentAdvanceIndex only move progress forward,
 * rebuild the affected lists and save both indices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataStore : MonoBehaviour
{
    private const string CURRENTPRIMERINDEX = "CURRENTPRIMERINDEX";
    private const string CURRENTADVANCEINDEX = "CURRENTADVANCEINDEX";

    public static DataStore Instance;
    
    /// <summary>
    /// Four loading steps, one per Init method, so each adds a quarter to progress.
    /// </summary>
    private int steps = 4;
	private float stepProgress;
	private float progress;
	
    /// <summary>
    /// 1-based level numbers; Count plus one means every level of that course is finished.
    /// </summary>
    private int currentPrimerIndex = 1;
    private int currentAdvanceIndex = 1;

    private Primer primer;
    private Advance advance;

    //已经刷新过得 exercise
    private List<Exercise> primerTest = new List<Exercise>();
    private List<Exercise> primer26ABCTest = new List<Exercise>();
    private List<Exercise> primerNormalTest = new List<Exercise>();
    private List<Exercise> advanceNormalTest = new List<Exercise>();
    private List<Exercise> advanceHardTest = new List<Exercise>();

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        // Must be set before the coroutine starts, since every step adds stepProgress; with steps
        // at 4 it is 0.25.
        stepProgress = 1.0f / steps;

        StartCoroutine(InitRoutine());
    }

    public Primer GetPrimer()
    {
        return primer;
    }

    public Advance GetAdvance()
    {
        return advance;
    }

    private IEnumerator InitRoutine()
    {
        InitPrimerLevels();

        // Each yield spreads the table parsing over separate frames.
        yield return null;

        InitPrimerExercises();

        yield return null;

        InitAdvanceLevels();

        yield return null;

        InitAdvanceExercises();
        
		// Runs only after both courses are built, because the Update methods it calls index into
		// Levels.
		LoadData();

        // LoadData runs in the same frame as the last step, so a poller never sees progress at 1
        // before the review lists exist.
        progress = 1;
    }

    private void InitPrimerLevels()
    {
        primer = new Primer();

        // Each row key becomes the level Id and the list follows the table's enumeration order,
        // which decides which level is number 1. A missing column or a non-numeric value throws
        // and stops the coroutine, leaving progress below 1.
        var rawLevels = YJDataManager.Instance.GetWholeTable("primer");

        List<Level> listLevels = new List<Level>();

        foreach (var item in rawLevels)
        {
            Level level = new Level();

            level.Id = item.Key;
            level.TotalExercises = System.Convert.ToInt32(item.Value["exercise"]);
			level.RandomExcercises = System.Convert.ToInt32(item.Value["random_amount"]);
            level.RequireScore = System.Convert.ToSingle(item.Value["require_score"]);
            level.HintAmount = System.Convert.ToInt32(item.Value["hint_amount"]);
            // Only a value of 1 counts as true; any other number gives false.
            level.IsRandom = System.Convert.ToInt32(item.Value["is_random"])==1;

            listLevels.Add(level);
        }

        primer.Levels = listLevels;

		progress += stepProgress;
    }

    private void InitPrimerExercises()
    {
        var rawExercises = YJDataManager.Instance.GetWholeTable("primer_exercises");

        for (int i = 0; i < primer.Levels.Count; i++)
        {
            // The lookup scans the whole exercise table once for every level.
            List<Exercise> listExercises = LookupExercise(rawExercises, primer.Levels[i].Id);

            primer.Levels[i].Exercises = listExercises;
            primer.Levels[i].CalculateActualExercise();
            primer.Levels[i].CalculatePassScore();
            primer.Levels[i].CalculateEasyTestExercises();
            primer.Levels[i].CalculateEasyTest26ZiMuExercises();
            primer.Levels[i].CalculateEasyTestNormalExercises();
        }

		progress += stepProgress;
    }

    private void InitAdvanceLevels()
    {
        advance = new Advance();

        var rawLevels = YJDataManager.Instance.GetWholeTable("advance");

        List<Level> listLevels = new List<Level>();

        foreach (var item in rawLevels)
        {
            Level level = new Level();

            level.Id = item.Key;
            level.TotalExercises = System.Convert.ToInt32(item.Value["exercise"]);
            level.RandomExcercises = System.Convert.ToInt32(item.Value["random_amount"]);
            level.RequireScore = System.Convert.ToSingle(item.Value["require_score"]);
            level.HintAmount = System.Convert.ToInt32(item.Value["hint_amount"]);
            level.IsRandom = System.Convert.ToInt32(item.Value["is_random"])==1;

            listLevels.Add(level);
        }

        advance.Levels = listLevels;

		progress += stepProgress;
    }

    private void InitAdvanceExercises()
    {
        var rawExercises = YJDataManager.Instance.GetWholeTable("advance_exercises");

        for (int i = 0; i < advance.Levels.Count; i++)
        {
            List<Exercise> listExercises = LookupExercise(rawExercises, advance.Levels[i].Id);

            advance.Levels[i].Exercises = listExercises;
            advance.Levels[i].CalculateActualExercise();
            advance.Levels[i].CalculatePassScore();
            advance.Levels[i].CalculateNormalTestExercises();
            advance.Levels[i].CalculateHardTestExercises();
        }

		progress += stepProgress;
    }

    private List<Exercise> LookupExercise(Dictionary<string, Dictionary<string, object>> excerciseTable, string id)
    {
        List<Exercise> ret = new List<Exercise>();

        foreach (var item in excerciseTable)
        {
            // Rows are matched by comparing the level_id column as text with the level's key, so
            // both must be written identically.
            if (item.Value["level_id"].ToString() != id) continue;
            Exercise exercise = new Exercise();
            
            exercise.IsTest = System.Convert.ToInt32(item.Value["is_test"]) == 1;
            exercise.Ch = item.Value["ch"].ToString();
            exercise.En = item.Value["en"].ToString();
            exercise.ChSound = item.Value["ch_sound"].ToString();
            exercise.EnSound = item.Value["en_sound"].ToString();
            exercise.PicPath = item.Value["pic_path"].ToString();
            exercise.LimitedTime = System.Convert.ToInt32(item.Value["limited_time"])==1;
            exercise.Time = System.Convert.ToInt32(item.Value["time"]);
            exercise.WrongLimit = System.Convert.ToInt32(item.Value["wrong_limit"]);
            exercise.ShowAll = System.Convert.ToInt32(item.Value["show_all"])==1;
            exercise.HideAll = System.Convert.ToInt32(item.Value["hide_all"]) == 1;
            exercise.IsRandom = System.Convert.ToInt32(item.Value["is_random"])==1;
            exercise.RandomHide = System.Convert.ToInt32(item.Value["random_hide"]);
            exercise.IsOrder = System.Convert.ToInt32(item.Value["order"])==1;
            exercise.OrderHide = System.Convert.ToInt32(item.Value["order_hide"]);
            exercise.is_singleLetterAudioPlay = System.Convert.ToInt32(item.Value["is_singleLetterAudioPlay"]) == 1;
            exercise.is_ExerciseRightWrongAudioPlay = System.Convert.ToInt32(item.Value["is_ExerciseRightWrongAudioPlay"]) == 1;
            exercise.is_ExerciseRightPerLetterAudioPlay = System.Convert.ToInt32(item.Value["is_ExerciseRightPerLetterAudioPlay"]) == 1;
            exercise.is_ExerciseWordAudioPlay = System.Convert.ToInt32(item.Value["is_ExerciseWordAudioPlay"]) == 1;
            exercise.isTest26ZiMu = System.Convert.ToInt32(item.Value["is_test_26ZiMu"]) == 1;
            exercise.CalculateScore();
            exercise.CalculateHideIndex();

            ret.Add(exercise);
        }

        return ret;
    }

    #region Data Processing Handle

	public float GetProgress(){
		return progress;
	}

	/// <summary>
	/// Clamps a stored index above Count plus one, then, unless original is set, reports the
	/// finished state as the last level. With 10 levels, a stored 11 returns 10, or 11 with
	/// original; a stored 15 is first cut to 11.
	/// </summary>
	public int GetCurrentPrimerIndex(bool original = false){
        if (currentPrimerIndex > primer.Levels.Count + 1) {
            currentPrimerIndex = primer.Levels.Count + 1;
        }

        if (currentPrimerIndex == primer.Levels.Count + 1 && !original) {
            return primer.Levels.Count;
        }

		return currentPrimerIndex;
	}

	/// <summary>
	/// Same rule as the primer getter, applied to the advance course.
	/// </summary>
	public int GetCurrentAdvanceIndex(bool original = false){
        if (currentAdvanceIndex > advance.Levels.Count + 1) {
            currentAdvanceIndex = advance.Levels.Count + 1;
        }

        if (currentAdvanceIndex == advance.Levels.Count + 1 && !original) {
            return advance.Levels.Count;
        }

        return currentAdvanceIndex;
	}

    /// <summary>
    /// The getters hand out the current list instances; each rebuild assigns a new list, so a
    /// reference kept from earlier keeps its old contents.
    /// </summary>
    public List<Exercise> GetPrimer26ABCTest()
    {
        return primer26ABCTest;
    }

    public List<Exercise> GetPrimerNormalTest()
    {
        return primerNormalTest;
    }

    public List<Exercise> GetPrimerTest()
    {
        return primerTest;
    }

    public List<Exercise> GetAdvanceNormalTest()
    {
        return advanceNormalTest;
    }

    public List<Exercise> GetAdvanceHardTest()
    {
        return advanceHardTest;
    }

	public void SetCurrentPrimerIndex(int i){
        // Lower values are ignored, so progress never goes back; an equal value still rebuilds the
        // lists and saves.
        if (i < currentPrimerIndex) return;

		currentPrimerIndex = i;

        if (currentPrimerIndex > primer.Levels.Count + 1) {
            currentPrimerIndex = primer.Levels.Count + 1;
        }

        // The lists are rebuilt from the clamped index before it is saved.
        UpdatePrimerTestExcercises();
        UpdatePrimerTest26ZiMuExcercises();
        UpdatePrimerTestNormalExcercises();

		SaveData();
	}

	public void SetCurrentAdvanceIndex(int i){
        if (i < currentAdvanceIndex) return;

		currentAdvanceIndex = i;

        if (currentAdvanceIndex > advance.Levels.Count + 1) {
            currentAdvanceIndex = advance.Levels.Count + 1;
        }

        UpdateAdvanceNormalTestExercises();
        UpdateAdvanceHardTestExercises();

		SaveData();
	}

	private void LoadData(){
		// Defaults to 1 when nothing is saved. Values are not clamped here; the Update methods
		// read them through the getters with original set, which clamps them.
		currentPrimerIndex = PlayerPrefs.GetInt (CURRENTPRIMERINDEX, 1);
		currentAdvanceIndex = PlayerPrefs.GetInt (CURRENTADVANCEINDEX, 1);
        UpdatePrimerTestExcercises();
        UpdatePrimerTest26ZiMuExcercises();
        UpdatePrimerTestNormalExcercises();
        UpdateAdvanceNormalTestExercises();
        UpdateAdvanceHardTestExercises();
	}

	private void SaveData(){
		// Both indices are always written together, whichever one changed.
		PlayerPrefs.SetInt (CURRENTPRIMERINDEX, currentPrimerIndex);
		PlayerPrefs.SetInt (CURRENTADVANCEINDEX, currentAdvanceIndex);
		PlayerPrefs.Save ();
	}

    private void UpdatePrimerTestNormalExcercises()
    {
        primerNormalTest = new List<Exercise>();
        // Collects reviews only from levels before the current one. At index 4 that is levels 1 to
        // 3; when all are done the uncapped index is Count plus one, so every level is included.
        for (int i = GetCurrentPrimerIndex(true), j = 1; j < i; j++)
        {
            primerNormalTest.AddRange(primer.Levels[j - 1].EasyTestNormalExercises);
        }
    }

    private void UpdatePrimerTest26ZiMuExcercises()
    {
        primer26ABCTest = new List<Exercise>();
        // Always takes levels 1 to 4 whatever the progress, so the primer course needs at least
        // four levels or this throws.
        for (int j = 1; j < 5; j++)
        {
            primer26ABCTest.AddRange(primer.Levels[j - 1].EasyTest26ZiMuExercises);
        }
    }

    private void UpdatePrimerTestExcercises()
    {
        primerTest = new List<Exercise>();
        // Same range as the normal review list: the levels before the current one.
        for (int i = GetCurrentPrimerIndex(true), j = 1; j < i; j++)
        {
            primerTest.AddRange(primer.Levels[j - 1].EasyTestExercises);
        }
    }

    private void UpdateAdvanceNormalTestExercises()
    {
        advanceNormalTest = new List<Exercise>();
        // Advance levels before the current one, by the same index rule as the primer lists.
        for (int i = GetCurrentAdvanceIndex(true), j = 1; j < i; j++)
        {
            advanceNormalTest.AddRange(advance.Levels[j - 1].NormalTestExercises);
        }
    }

    private void UpdateAdvanceHardTestExercises()
    {
        advanceHardTest = new List<Exercise>();
        for (int i = GetCurrentAdvanceIndex(true), j = 1; j < i; j++)
        {
            advanceHardTest.AddRange(advance.Levels[j - 1].HardTestExercises);
        }
    }
    #endregion
}

/// <summary>
/// Holds the course's levels in order; entry j minus 1 is level j.
/// </summary>
public class Primer
{
    public List<Level> Levels;
}

public class Advance
{
    public List<Level> Levels;
}
