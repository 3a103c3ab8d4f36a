/*
 * Primer version of the map. It binds the primer foreground transforms and treats levels as rows
 * of three per floor for the scroll math, the marker start and the walk path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PrimerGeneration : LevelGenration 
{
	public override void Init ()
    {
        // base.Init must run first, since it sets tr.
        base.Init();

        container = tr.Find("Content/Primer_Foreground/ScrollRect/ScrollContent");
        scrollRect = tr.Find("Content/Primer_Foreground/ScrollRect").GetComponent<ScrollRect>();
        scrollContent = tr.Find("Content/Primer_Foreground/ScrollRect/ScrollContent").GetComponent<RectTransform>();
        bottom = tr.Find("Content/Primer_Foreground/ScrollRect/ScrollContent/Bottom").GetComponent<RectTransform>();
        positionRect = container.Find("Position").GetComponent<RectTransform>();

        Type = LevelType.Primer;
    }

    public override void GenerateLevels()
    {
        StartCoroutine(GenerateLevels(DataStore.Instance.GetPrimer().Levels.Count));
    }

    protected override Vector3 GetCurrentPos()
    {
        int currentstartIndex = DataStore.Instance.GetCurrentPrimerIndex();

        // The marker starts on the button keyed by the current primer index.
        return LevelButtons[currentstartIndex].GetPosPosition();
    }

    protected override  void CalculateDelta(float start, float end)
    {
        int currentLevels = DataStore.Instance.GetPrimer().Levels.Count;
        // Floors round up: 37 levels make 13 floors, so start 2600 and end 0 would give a delta of
        // 200.
        currentLevels = currentLevels % 3 == 0 ? currentLevels / 3 : currentLevels / 3 + 1;
        delta = 1.0f / (currentLevels) * (start - end);
    }

    protected override int GetMoveToFloor()
    {
        var currentstartIndex = DataStore.Instance.GetCurrentPrimerIndex();

        // Current level 7 is on floor 3, and level 6 is on floor 2.
        int floor = currentstartIndex % 3 == 0 ? currentstartIndex / 3 : currentstartIndex / 3 + 1;
        return floor;
    }

    protected override List<int> GetIconPath()
    {
        var list = new List<int>();

        var currentstartIndex = DataStore.Instance.GetCurrentPrimerIndex();
        // The path runs from the level after startIndex up to the current one: startIndex 4 and
        // current 7 give 5, 6 and 7. An equal or larger startIndex gives an empty path.
        if (startIndex == currentstartIndex)
        {
            return list;
        }


        for (int i = startIndex + 1; i <= currentstartIndex; i++)
        {
            list.Add(i);
        }

        return list;
    }
}
