/*
 * Snaps a horizontal ScrollRect to evenly spaced pages after a drag and turns on the matching page
 * toggle. Awake builds the normalized page positions. The drag callbacks pause and resume easing,
 * and OnEndDrag picks the nearest page as the target. Update then eases toward that target each
 * frame while no drag is active. targetHorizontalPosition starts at 0, so before any drag the view
 * eases to the first page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TestScrollShuoMing : MonoBehaviour, IBeginDragHandler,IEndDragHandler {
    /// <summary>
    /// 循环数组的长度
    /// </summary>
    public int smoothing=4;
    /// <summary>
    /// 滚动视图
    /// </summary>
    private ScrollRect scrollRect;

    public float[]  pageArray;
    /// <summary>
    /// 滑动到该位置，排除值的误差
    /// </summary>
    private float targetHorizontalPosition;
    private bool isDraging;
    public Toggle[] toggleArray;

    private void Awake()
    {
        pageArray = new float[smoothing];
        // The spacing splits 0..1 into smoothing-1 gaps. With smoothing 4 the gap is 1/3, giving
        // pages 0, 0.333, 0.667 and 1.
        float pageDistance = 1f / (smoothing - 1);
        for (int i = 0; i < smoothing; i++)
        {
            pageArray[i] = i * pageDistance;
        }
    }

    private void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
    }
    /// <summary>
    /// 平滑跳转到目标位置
    /// </summary>
    private void Update()
    {
        if (!isDraging)
        {
            // smoothing also sets the easing speed. Each frame covers Time.deltaTime*smoothing of
            // the remaining gap, so the view slows as it nears the page.
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetHorizontalPosition, Time.deltaTime * smoothing);       
        }
    }

    #region//接口方法
    /// <summary>
    /// 开始拖动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        isDraging = true;
    }

    /// <summary>
    /// 结束拖动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        isDraging = false;

        float posX = scrollRect.horizontalNormalizedPosition;
        int index = 0;
        // The nearest-page search seeds with page 0. Only a strictly smaller offset replaces it,
        // so ties keep the lower index. For example, posX 0.5 with four pages gives offsets 0.5,
        // 0.167, 0.167 and 0.5, so index 1 wins.
        float offset = Mathf.Abs(pageArray[index] - posX);
        for (int i = 0; i < pageArray.Length; i++)
        {
            float offsetTemp = Mathf.Abs(pageArray[i] - posX);
            if (offsetTemp < offset)
            {
                index = i;
                offset = offsetTemp;
            }
        }
        targetHorizontalPosition = pageArray[index];

        // Only the toggle at the chosen index is turned on. If there are fewer toggles than pages,
        // landing on a later page leaves every toggle off.
        for (int i = 0; i < toggleArray.Length; i++)
        {
            if (i == index)
            {
                toggleArray[i].isOn = true;
            }
            else
            {
                toggleArray[i].isOn = false;
            }
        }
    }
    #endregion


}
