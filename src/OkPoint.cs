/*
 * Puts the marker at Bottom + |Top−Bottom| × RequireScore; for example, with Bottom 0, Top 200 and
 * RequireScore 0.6, the marker sits at y = 120.
 */
using UnityEngine;

public class OkPoint : MonoBehaviour
{
    public float Bottom;
    public float Top;


    public void SetPos()
    {
        var height = Mathf.Abs(Top-Bottom);

        var newY = Bottom + height * PlayManager.Instance.GetCurrentLevel().RequireScore;

        var tr = GetComponent<RectTransform>();

        tr.anchoredPosition = new Vector2(tr.anchoredPosition.x, newY);
    }
}
