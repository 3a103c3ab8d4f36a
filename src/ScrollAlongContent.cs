/*
 * Moves this element vertically so it follows the scroll position, easing toward the target a
 * little each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollAlongContent : MonoBehaviour
{
    public float Bottom;
    public float Top;
    public ScrollRect ScrollContent;
    public float speed = 10f;

    RectTransform rectTr;


	// Use this for initialization
	void Start () {
        rectTr = GetComponent<RectTransform>();
	}
	
	// LateUpdate is called once per frame
	void LateUpdate () {

        // A normalized position of 0 maps to Bottom and 1 maps to Top.
        float y = Mathf.Lerp(Bottom, Top, ScrollContent.verticalNormalizedPosition);
        float currentY = rectTr.anchoredPosition.y;
        // Each frame closes deltaTime×speed of the remaining gap; at 60 fps with speed 10, that is
        // about a sixth of the gap.
        float newY = Mathf.Lerp(currentY, y, Time.deltaTime * speed);

        rectTr.anchoredPosition = new Vector2(rectTr.anchoredPosition.x, newY);

	}
}
