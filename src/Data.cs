/*
 * Holds level and exercise settings and builds the exercise sets a level plays. Level picks
 * ActualExercises from Exercises, and CalculatePassScore then sums their scores. The test-mode
 * methods copy the flagged exercises, override their display and audio settings, and call a score
 * method before CalculateHideIndex. CalculateHideIndex reads the hideAmount that the score method
 * leaves behind. Exercise picks how many letters of En are hidden and which positions, with two
 * points for each hidden letter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Level
{
	public string Id;//levelID
	public int TotalExercises;//总题数
	public int RandomExcercises;//抽题数	
	public float RequireScore;//通关分数百分比
	public int HintAmount;//提示次数
	public bool IsRandom;//关卡内部抽题
	public int TotalScore;//总分数
	public int PassScore;//通关分数==TotalScore*RequireScore
	public List<Exercise> Exercises;//字母与拼读
	public List<Exercise> ActualExercises;//实际的练习题
	
	//智能闯关模式相关数据
	public List<Exercise> EasyTest26ZiMuExercises;//26个字母测试
	public List<Exercise> EasyTestNormalExercises;//普通测试
	public List<Exercise> EasyTestExercises;//高级测试
	public List<Exercise> NormalTestExercises;//初级测试	
	public List<Exercise> HardTestExercises;//中级测试
	//智能闯关模式相关数据

	
	public Level(){}
	
	 //计算实际要显示的练习题
	public void CalculateActualExercise()
	{
		// ActualExercises is rebuilt on each call.
		ActualExercises = new List<Exercise>();
		if(!IsRandom)
		{
			// Takes the first RandomExcercises items in order; if there are fewer, it stops early,
			// so asking for 10 from 6 gives 6.
			for(int i=0;i<RandomExcercises;i++)
			{
				if(i>Exercises.Count-1)
					break;
				else
					ActualExercises.Add(Exercises[i]);
			}
		}else
		{
			// Shuffles a new list, so the order of Exercises is left unchanged.
			List<Exercise> exercises = new List<Exercise>(Exercises);
			ListUtil.Shuffle(exercises);
			for(int i=0;i<RandomExcercises;i++)
			{
				if(i>exercises.Count-1)
					break;
				else
					ActualExercises.Add(exercises[i]);
			}
		}
		
	}

    //计算通过这个练习需要的最小分数
    public void CalculatePassScore()
    {
        // Needs CalculateActualExercise to have run first, since it reads ActualExercises.
        TotalScore = 0;
        for (int i = 0; i < ActualExercises.Count; i++)
        {
           TotalScore += ActualExercises[i].Score;
        }

        // A total of 17 with RequireScore 0.6 gives 10.2, floored to a pass score
        // of 10.
        PassScore = Mathf.FloorToInt(TotalScore * RequireScore);

    }

    //将练习题打乱
    public void OrderActualExercises()
    {
        // Only levels with IsRandom are reordered.
        if (!IsRandom) return;

        ListUtil.Shuffle(ActualExercises);
    }

    #region ***************智能闯关方法*********************
    /// <summary>
    /// Builds the 26-letter test from exercises marked isTest26ZiMu. The copy constructor does not
    /// copy the audio flags, so each one is set here.
    /// </summary>
    public void CalculateEasyTest26ZiMuExercises()
    {
        EasyTest26ZiMuExercises = new List<Exercise>();       
        for (int i = 0; i < Exercises.Count; i++)
        {
            if (Exercises[i].isTest26ZiMu)
            {
                // Works on a copy so the level's own Exercises keep their settings.
                Exercise exercise = new Exercise(Exercises[i]);
                exercise.LimitedTime = false;
                exercise.WrongLimit = 3;
                exercise.ShowAll = false;
                exercise.HideAll = false;
                exercise.IsRandom = false;
                exercise.IsOrder = true;
                // With only IsOrder set and OrderHide 1, CalculateScore hides one letter for a
                // Score of 2, and HideIndex becomes [0], the first letter.
                exercise.OrderHide = 1;

                exercise.is_singleLetterAudioPlay = true;
                exercise.is_ExerciseRightWrongAudioPlay = true;
                exercise.is_ExerciseRightPerLetterAudioPlay = true;
                exercise.is_ExerciseWordAudioPlay = true;

                // CalculateScore must come first because CalculateHideIndex uses the hideAmount it
                // sets.
                exercise.CalculateScore();
                exercise.CalculateHideIndex();

                EasyTest26ZiMuExercises.Add(exercise);
            }
        }
    }
    //计算普通测试的练习题
    public void CalculateEasyTestNormalExercises()
    {
        // ShowAll is checked before IsOrder, so every letter is hidden: "cat" scores 6 with
        // HideIndex [0, 1, 2].
        EasyTestNormalExercises = new List<Exercise>();
      
        for (int i = 0; i < Exercises.Count; i++)
        {
           if(Exercises[i].IsTest)
            {
                //普通模式
                Exercise exercise = new Exercise(Exercises[i]);

                exercise.LimitedTime = false;               
                exercise.WrongLimit = 3;
                
                exercise.ShowAll = true;
                exercise.HideAll = false;
                exercise.IsRandom = false;
                exercise.IsOrder = true;
                exercise.OrderHide = 1;

                exercise.is_singleLetterAudioPlay = true;
                exercise.is_ExerciseRightWrongAudioPlay = true;
                exercise.is_ExerciseRightPerLetterAudioPlay = true;
                exercise.is_ExerciseWordAudioPlay = true;

                exercise.CalculateScore();
                exercise.CalculateHideIndex();

                EasyTestNormalExercises.Add(exercise);
            }
        }
    }
    //计算高级测试的练习题
    public void CalculateEasyTestExercises()
    {
        // Uses the same settings as the 26-letter test but selects by IsTest, so each word hides
        // its first letter and scores 2.
        EasyTestExercises = new List<Exercise>();

        for (int i = 0; i < Exercises.Count; i++)
        {
            if (Exercises[i].IsTest)
            {
                //高级用的练习模式
                Exercise exercise = new Exercise(Exercises[i]);
                exercise.LimitedTime = false;
                exercise.WrongLimit = 3;
                exercise.ShowAll = false;
                exercise.HideAll = false;
                exercise.IsRandom = false;
                exercise.IsOrder = true;
                exercise.OrderHide = 1;
                exercise.is_singleLetterAudioPlay = true;
                exercise.is_ExerciseRightWrongAudioPlay = true;
                exercise.is_ExerciseRightPerLetterAudioPlay = true;
                exercise.is_ExerciseWordAudioPlay = true;

                exercise.CalculateScore();
                exercise.CalculateHideIndex();

                EasyTestExercises.Add(exercise);
            }
        }
    }
    //计算初级测试的练习题
    public void CalculateNormalTestExercises()
    {
        // Time is set to 15 while LimitedTime stays false.
        NormalTestExercises = new List<Exercise>();

        for (int i = 0; i < Exercises.Count; i++)
        {
            if (Exercises[i].IsTest)
            {
                //初级用的练习题
                Exercise exercise = new Exercise(Exercises[i]);
                exercise.LimitedTime = false;
                exercise.Time = 15;
                exercise.WrongLimit = 5;
                exercise.ShowAll = false;
                exercise.HideAll = false;
                // IsRandom makes CalculateHideIndex pick random distinct positions.
                exercise.IsRandom = true;
                exercise.IsOrder = false;
                exercise.is_singleLetterAudioPlay = true;
                exercise.is_ExerciseRightWrongAudioPlay = false;
                exercise.is_ExerciseRightPerLetterAudioPlay = false;
                exercise.is_ExerciseWordAudioPlay = true;

                // The number of hidden letters comes from word length here, not from RandomHide.
                exercise.CalculateNormalScore();
                exercise.CalculateHideIndex();

                NormalTestExercises.Add(exercise);
            }
        }
    }
    //计算中级测试的练习题
    public void CalculateHardTestExercises()
    {
        // HideAll hides every letter in order, so the score is twice the word length.
        HardTestExercises = new List<Exercise>();

        for (int i = 0; i < Exercises.Count; i++)
        {
            if (Exercises[i].IsTest)
            {
                //中级用的练习题
                Exercise exercise = new Exercise(Exercises[i]);
                exercise.LimitedTime = false;
                exercise.Time = 20;
                exercise.WrongLimit = 5;
                exercise.ShowAll = false;
                exercise.HideAll = true;
                exercise.IsRandom = false;
                exercise.IsOrder = false;
                exercise.is_singleLetterAudioPlay = false;
                exercise.is_ExerciseRightWrongAudioPlay = false;
                exercise.is_ExerciseRightPerLetterAudioPlay = false;
                exercise.is_ExerciseWordAudioPlay = true;

                exercise.CalculateScore();
                exercise.CalculateHideIndex();

                HardTestExercises.Add(exercise);
            }
        }
    }
    #endregion
    
}

/// <summary>
/// Holds one word with its sound and picture paths and its hiding settings, and derives Score and
/// HideIndex from them.
/// </summary>
public class Exercise
{
	public bool IsTest;//是否是测试题
	public string Ch;//中文
	public string En;//英文
	public string ChSound;//中文读音
	public string EnSound;//英文发音
	public string PicPath;//图片路径
	public bool LimitedTime;//限时
	public int Time;//限制时间
	public int WrongLimit;//错误次数限制,超过限制直接换下个
	public bool ShowAll;//全部显示
	public bool HideAll;
	
	public bool IsRandom;
    public int RandomHide;

    public bool IsOrder;
    public int OrderHide;
	
	public int Score;//得分计算从分数中自动获取
	public List<int> HideIndex;//需要隐藏的位置，可以不全部显示
	/// <summary>
	/// Set by CalculateScore or CalculateNormalScore and read by CalculateHideIndex; the copy
	/// constructor does not carry it over.
	/// </summary>
	private int hideAmount;

    //智能闯关中各种语音播放的控制
    public bool is_singleLetterAudioPlay;
    public bool is_ExerciseRightWrongAudioPlay;
    public bool is_ExerciseRightPerLetterAudioPlay;
    public bool is_ExerciseWordAudioPlay;

    //智能闯关模式中26个字母测试中用到的bool
    public bool isTest26ZiMu;

	public Exercise(){}
	
	/// <summary>
	/// Copies only the listed settings. HideIndex, hideAmount, the audio flags and isTest26ZiMu
	/// keep their defaults.
	/// </summary>
	public Exercise(Exercise ex)
	{
		this.IsTest = ex.IsTest;
		this.Ch = ex.Ch;
		this.En = ex.En;
		this.ChSound = ex.ChSound;
		this.EnSound = ex.EnSound;
		this.PicPath = ex.PicPath;
		this.LimitedTime = ex.LimitedTime;
		this.Time = ex.Time;
		this.WrongLimit = ex.WrongLimit;
		this.ShowAll = ex.ShowAll;
		this.HideAll = ex.HideAll;
		this.IsRandom = ex.IsRandom;
		this.RandomHide = ex.RandomHide;
		this.IsOrder = ex.IsOrder;
		this.OrderHide = ex.OrderHide;
		this.Score = ex.Score;
	}
	//计算得分
	public void CalculateScore()
	{
		// The flags are checked in the order ShowAll, HideAll, IsRandom, IsOrder, and the first
		// true one decides; every branch gives 2 points per hidden letter.
		if(ShowAll)
		{
			hideAmount = En.Length;
			Score = hideAmount*2;
		}else if(HideAll)
		{
			hideAmount = En.Length;
			Score = hideAmount*2;
		}else if(IsRandom)
		{
			// The integer Range excludes its maximum, so RandomHide 4 hides 1 to 3 letters.
			hideAmount = UnityEngine.Random.Range(1,RandomHide);
			Score = hideAmount*2;
		}else if(IsOrder)
		{
			hideAmount = OrderHide;
			Score = hideAmount*2;
		}else
		{
			Debug.LogError("计算单行记录的分数时做一个校验:防止四个优先级输错的情况:"+ShowAll+" "+HideAll+" "+IsRandom+" "+IsOrder);
			// When no flag is set the error is logged and the score is 0.
			Score =0;
		}
	}
    
	public void CalculateHideIndex()
	{
		HideIndex = new List<int>();
		
		// A pool of positions 0 to Length-1; each position taken is removed from it, so no index
		// repeats.
		List<int> letterIndex = new List<int>();
		for(int i=0;i<En.Length;i++)
		{
			letterIndex.Add(i);
		}
		
		// ShowAll and HideAll hide positions from the front; because hideAmount equals the length,
		// this covers all of them.
		if(ShowAll||HideAll)//全部隐藏,顺序隐藏
		{
			for(int i=0;i<hideAmount;i++)
			{
				// Stops when hideAmount exceeds the word length.
				if(letterIndex.Count==0)
					break;
					
				HideIndex.Add(letterIndex[0]);
				letterIndex.RemoveAt(0);
			}
			
		}else if(IsRandom)
		{
			for(int i=0;i<hideAmount;i++)
			{
				if(letterIndex.Count==0)
					break;
					
				// Picks one of the remaining positions at random.
				int randomIndex = UnityEngine.Random.Range(0,letterIndex.Count);
				int letterRdmIndex = letterIndex[randomIndex];
				HideIndex.Add(letterRdmIndex);
				letterIndex.RemoveAt(randomIndex);
			}
		}else if(IsOrder)
		{
			for(int i=0;i<hideAmount;i++)
			{
				if(letterIndex.Count==0)
					break;
					
				HideIndex.Add(letterIndex[0]);
				letterIndex.RemoveAt(0);
			}
		}else
		{
			Debug.LogError("计算隐藏位置索引集合的时候做一个校验:防止四个优先级输错的情况:"+ShowAll+" "+HideAll+" "+IsRandom+" "+IsOrder);
			// Falls back to ShowAll and leaves HideIndex empty.
			ShowAll = true;
		}
	}

    //智能闯关普通模式中的相关得分计算
    public void CalculateNormalScore()
    {
        // "cat" hides 1 letter, "apple" 2 or 3, and "banana" 3 or 4, since Range excludes its
        // maximum; Score is twice that.
        if (En.Length <= 3)
        {
            hideAmount = 1;
        }
        else if (En.Length == 4 || En.Length == 5)
        {
            hideAmount = UnityEngine.Random.Range(2, 4);
        }
        else
        {
            hideAmount = UnityEngine.Random.Range(3, 5);
        }

        Score = hideAmount * 2;
    }

}
