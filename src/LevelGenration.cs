/*
 * Base for a scrolling level map. GenerateLevels runs as a coroutine: on the first call it
 * initializes the five prebuilt bottom buttons and instantiates repeat sections and one top
 * section from templates. Each Section initializes its LevelButtons, which register into
 * LevelButtons; the coroutine then sizes the scroll content, measures the scroll range and scrolls
 * to the player's floor. On later calls it only steps the loading bar and then walks the position
 * marker from startIndex to the current level. Subclasses set the transforms in Init and supply
 * the floor math, path and marker position, while AssignEnterLevel sets where the next walk
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class LevelGenration : MonoBehaviour
{
    public LevelType Type;

    protected Transform tr;

    protected Transform repeatTemplate;
    protected Transform topTemplate;
    protected Transform container;
    protected ScrollRect scrollRect;
    protected RectTransform scrollContent;
    protected RectTransform bottom;
    protected RectTransform positionRect;

    /// <summary>
    /// Levels per repeat section, used to count how many sections to build.
    /// </summary>
    private int levelPerSection = 10;

    /// <summary>
    /// Scroll distance per floor, set by CalculateDelta from the measured scroll range.
    /// </summary>
    protected float delta;

    protected bool Generated;

    protected int startIndex;

    /// <summary>
    /// Keyed by one-based level number. Dictionary.Add throws on a repeated key, so each number may
    /// register only once.
    /// </summary>
    protected Dictionary<int, LevelButton> LevelButtons = new Dictionary<int, LevelButton>();

    protected List<int> path;

    //路径索引
    protected int pathIndex;

    public virtual void Init()
    {
        tr = transform;

        repeatTemplate = tr.Find("Content/Template/Repeat");
        topTemplate = tr.Find("Content/Template/Top");
    }

    public void AssignEnterLevel(int index)
    {
        // startIndex becomes the larger of index and the current progress: with current 8, index 5
        // gives 8 and index 10 gives 10. Types other than Primer and Advance always take index.
        if(Type==LevelType.Primer && index < DataStore.Instance.GetCurrentPrimerIndex())
        {
            startIndex = DataStore.Instance.GetCurrentPrimerIndex();
        }else if(Type==LevelType.Advance && index < DataStore.Instance.GetCurrentAdvanceIndex())
        {
            startIndex = DataStore.Instance.GetCurrentAdvanceIndex();
        }else
        {
            startIndex = index;
        }
    }

    virtual public void GenerateLevels()
    {

    }

    protected virtual IEnumerator GenerateLevels(int totalLevel)
    {
        //底部5关
        totalLevel -= 5;

        if (!Generated)
        {
            var bottomButtons = bottom.GetComponentsInChildren<LevelButton>();
            foreach (var button in bottomButtons)
            {
                button.InitBottom(this);
            }
            // The section count rounds up: 37 levels leave 32, giving 4 sections. These are built
            // below as three repeats initialized as sections 0 to 2 and the top initialized as
            // section 3.
            var section = (totalLevel % levelPerSection == 0) ? (totalLevel / levelPerSection) : (totalLevel / levelPerSection + 1);


            //加载底部结束
            float progress = 0;

            for (int i = 0; i < section - 1; i++)
            {
                var repeat = GenerateRepeat(i + 1);
                repeat.GetComponent<Section>().Init(i, this);

                progress += 1.0f / section;
                LoadingPanel.SetProgress(progress);
                // One section is built per frame, so the loading bar can redraw between them.
                yield return null;
            }

            var top = GenerateTop(section);
            top.GetComponent<Section>().Init(section - 1, this);

            LoadingPanel.SetProgress(1);
            yield return null;

            // Each added section overlaps the one before by 3 units, matching the y placement in
            // GenerateRepeat and GenerateTop. Another 100 units of space are added at the end.
            float height = bottom.anchoredPosition.y + bottom.sizeDelta.y +  (section - 1) * (repeatTemplate.GetComponent<RectTransform>().sizeDelta.y - 3) +
                (topTemplate.GetComponent<RectTransform>().sizeDelta.y - 3) + 100;

            scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, height);

            // The content is moved to both ends, with a frame passing between each change and the
            // reading. The two y values give the full scroll range for CalculateDelta.
            scrollRect.verticalNormalizedPosition = 0;
            yield return null;

            var start = scrollContent.anchoredPosition.y;

            scrollRect.verticalNormalizedPosition = 1;
            yield return null;

            var end = scrollContent.anchoredPosition.y;

            CalculateDelta(start, end);

            scrollRect.verticalNormalizedPosition = 0;

            Generated = true;

            // The marker is made the last sibling so it draws above the newly added sections, and
            // it starts on the current level's button.
            positionRect.SetAsLastSibling();
            positionRect.position = GetCurrentPos();

            LoadingPanel.LoadingDone();

            ShowAnimationFirstTime();

        }
        else
        {
            // When the map is already built, only the bar is stepped, by 0.2 every 0.1 seconds,
            // before the marker walk.
            yield return new WaitForSeconds(0.1f);
            LoadingPanel.SetProgress(0.2f);
            yield return new WaitForSeconds(0.1f);
            LoadingPanel.SetProgress(0.4f);
            yield return new WaitForSeconds(0.1f);
            LoadingPanel.SetProgress(0.6f);
            yield return new WaitForSeconds(0.1f);
            LoadingPanel.SetProgress(0.8f);
            yield return new WaitForSeconds(0.1f);
            LoadingPanel.SetProgress(1.0f);
            LoadingPanel.LoadingDone();

            ShowAnimationAfterTimes();
        }
    }

    protected virtual void CalculateDelta(float start, float end)
    {

    }

    protected virtual int GetMoveToFloor()
    {
        return 0;
    }

    protected virtual void ShowAnimationAfterTimes()
    {
        if (PlayManager.Instance.IsTest || PlayManager.Instance.IsExtra)
        {
            MoveToPos(MoveDone);
        }
        else
        {
            path = GetIconPath();

            pathIndex = 0;

            MoveToPos(MovePositionRect);
        }
    }

    private void MovePositionRect()
    {
        // startIndex 0 ends the walk at once.
        if (startIndex == 0)
        {
            MoveDone();
            return;
        }

        if (pathIndex >= path.Count)
        {
            MoveDone();
            return;
        }

        // Each step first refreshes the start button with sound, then tweens the marker to the
        // next path level. Levels whose number mod 3 is 1 take 0.45 seconds and the others 0.3,
        // and only the last step eases out.
        LevelButtons[startIndex].Refresh(true);

        var targetPos = LevelButtons[path[pathIndex]].GetPosPosition();

        var tween = LeanTween.move(positionRect.gameObject, targetPos, path[pathIndex] % 3 == 1 ? 0.45f : 0.3f).setEase(pathIndex == path.Count - 1 ? LeanTweenType.easeOutQuad : LeanTweenType.notUsed);

        // Completion refreshes the reached button, advances pathIndex and calls back in, so the
        // steps run one after another until the path is used up.
        tween.onComplete = () => {
            LevelButtons[path[pathIndex]].Refresh(true);

            pathIndex++;

            MovePositionRect();
        };
    }

    protected virtual List<int> GetIconPath()
    {
        return new List<int>();
    }

    protected virtual void ShowAnimationFirstTime()
    {
        LevelSelection.Instance.ShowCover();

        // On the first showing, every button is refreshed silently while the cover is up; MoveDone
        // hides the cover after the scroll.
        foreach (var button in LevelButtons)
        {
            button.Value.Refresh();
        }

        MoveToPos(MoveDone);
    }


    protected virtual Vector3 GetCurrentPos()
    {
        return Vector3.zero;
    }

    protected Transform GenerateRepeat(int index)
    {
        // Sections stack upward from the top of bottom, each overlapping the one below by 3 units.
        // With bottom at y 0 and 500 tall and a repeat 803 tall, index 1 sits at 497 and index 2
        // at 1297.
        var y = bottom.anchoredPosition.y + bottom.sizeDelta.y - 3 + (index - 1)  * (repeatTemplate.GetComponent<RectTransform>().sizeDelta.y - 3);

        var sec = Instantiate(repeatTemplate);
        // The name uses index + 1, so the first repeat is called Section_2.
        sec.name = string.Format("Section_{0}", index + 1);
        sec.SetParent(container);
        sec.localPosition = new Vector3(0, y, 0);
        sec.localScale = repeatTemplate.localScale;

        // Zeroing the x offsets puts the left and right edges on the anchors, stretching the
        // section across them when the anchors are apart.
        sec.GetComponent<RectTransform>().offsetMin = new Vector2(0, sec.GetComponent<RectTransform>().offsetMin.y);
        sec.GetComponent<RectTransform>().offsetMax = new Vector2(0, sec.GetComponent<RectTransform>().offsetMax.y);

        sec.SetAsLastSibling();

        sec.gameObject.SetActive(true);

        return sec;
    }

    protected Transform GenerateTop(int totalSection)
    {
        // This uses the same placement as GenerateRepeat, so with totalSection sections the top
        // lands just above the last of the totalSection - 1 repeats.
        var y = bottom.anchoredPosition.y + bottom.sizeDelta.y - 3 + (totalSection - 1) * (repeatTemplate.GetComponent<RectTransform>().sizeDelta.y - 3);

        var sec = Instantiate(topTemplate);
        sec.name = "Section_Top";
        sec.SetParent(container);
        sec.localPosition = new Vector3(0, y, 0);
        sec.localScale = topTemplate.localScale;

        sec.GetComponent<RectTransform>().offsetMin = new Vector2(0, sec.GetComponent<RectTransform>().offsetMin.y);
        sec.GetComponent<RectTransform>().offsetMax = new Vector2(0, sec.GetComponent<RectTransform>().offsetMax.y);

        sec.SetAsLastSibling();

        sec.gameObject.SetActive(true);

        return sec;
    }

    public void AssignLevelbutton(int index, LevelButton lb)
    {
        LevelButtons.Add(index, lb);
    }

    #region 位置设定

    //移动到目标层，并回调
    private void MoveToPos(System.Action moveDone)
    {
        int floor = GetMoveToFloor();

        //移动距离
        float deltaDistance = Mathf.Abs(floor * delta - Mathf.Abs(scrollContent.anchoredPosition.y));

        float deltaFloor = deltaDistance / delta;
        int toFloor = Mathf.FloorToInt(deltaFloor);
        if (toFloor == 0)
        {
            if (moveDone != null)
                moveDone();
            return;
        }

        // Example: 3 floors take 3 * 0.45 = 1.35 seconds, and 10 floors take 10 * 0.225 = 2.25
        // seconds.
        float time = toFloor * GetSpeed(toFloor);
        var tweener = LeanTween.move(scrollContent, new Vector2(scrollContent.anchoredPosition.x, -(floor - 1) * delta), time);
        tweener.setEase(LeanTweenType.easeOutQuad);

        tweener.onComplete = moveDone;
    }

    //移动结束
    private void MoveDone()
    {
        // A pending next level from PlayManager is offered through the confirm panel once, and
        // then the flag is cleared. The cover is hidden either way.
        if (PlayManager.Instance.ShowNextLevel)
        {
            LevelSelection.Instance.TryEnterGame(PlayManager.Instance.NextLevelType, PlayManager.Instance.NextLevelIndex);
            PlayManager.Instance.ShowNextLevel = false;
        }

        LevelSelection.Instance.HideCover();
    }

    private float GetSpeed(int deltaFloor)
    {
        // Up to five floors cost 0.45 seconds each; beyond that, the total stays at 2.25 seconds.
        if (deltaFloor <= 5)
            return 0.45f;
        else return 2.25f / (deltaFloor);
    }
    #endregion
}
