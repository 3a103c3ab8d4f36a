/*
 * Sets up the advance-mode level map on top of LevelGenration. Init calls base.Init first, then
 * looks up the scroll view parts under tr and sets the level type. GenerateLevels hands the
 * advance level count to the base coroutine. The overrides turn the current advance index into a
 * button position, a scroll step per floor of three levels, a target floor, and the list of newly
 * reached indexes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class AdvanceGenration : LevelGenration
{
    public override void Init()
    {
        base.Init();

        container = this.tr.Find("Content/Advance_Foreground/ScrollRect/ScrollContent");
        scrollRect = this.tr.Find("Content/Advance_Foreground/ScrollRect").GetComponent<ScrollRect>();
        scrollContent = this.tr.Find("Content/Advance_Foreground/ScrollRect/ScrollContent").GetComponent<RectTransform>();
        bottom = this.tr.Find("Content/Advance_Foreground/ScrollRect/ScrollContent/Bottom").GetComponent<RectTransform>();
        positionRect = container.Find("Position").GetComponent<RectTransform>();

        Type = LevelType.Advance;
    }
   
    public override void GenerateLevels()
    {
       // The base class coroutine lays out one button for each level in the advance data.
       base.StartCoroutine(GenerateLevels(DataStore.Instance.GetAdvance().Levels.Count));
    }
    protected override Vector3 GetCurrentPos()
    {
        int start = DataStore.Instance.GetCurrentAdvanceIndex(false);
        return LevelButtons[start].GetPosPosition();
    }

    protected override void CalculateDelta(float start, float end)
    {
        int total = DataStore.Instance.GetAdvance().Levels.Count;
        // Rounds the level count up to whole floors of three: 7 levels give 7/3+1 = 3 floors, and
        // 6 give 2.
        total = total % 3 == 0 ? total / 3 : total / 3 + 1;
        // delta is the scroll distance for one floor; with 3 floors, start 1 and end 0 it is about
        // 0.333.
        delta = 1.0f / total * (start - end);
    }

    protected override int GetMoveToFloor()
    {
        int start = DataStore.Instance.GetCurrentAdvanceIndex(false);
        // Indexes 4, 5 and 6 all map to floor 2, while index 3 maps to floor 1 and
        // index 0 to floor 0.
        int floor = start % 3 == 0 ? start / 3 : start / 3 + 1;
        return floor;
    }

    protected override List<int> GetIconPath()
    {
        List<int> indexs = new List<int>();
        int current = DataStore.Instance.GetCurrentAdvanceIndex(false);
        // Returns an empty list when nothing has been reached since startIndex.
        if (startIndex == current) return indexs;

        // With startIndex 2 and current 5 the list is 3, 4, 5, and startIndex itself is left out.
        for (int i = startIndex + 1; i <= current; i++)
        {
           indexs.Add(i);
        }

        return indexs;
    }
}
