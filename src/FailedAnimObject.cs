using UnityEngine;
using UnityEngine.UI;

public class FailedAnimObject : MonoBehaviour
{
    Image bg;
    Text score;

    /// <summary>
    /// Red picks the red sprite; s shows as a penalty, e.g. 1 becomes "-1".
    /// </summary>
    public void SetContent(SpaceColor color, int s = 1)
    {
        bg = transform.Find("Image").GetComponent<Image>();
        score = transform.Find("Text").GetComponent<Text>();

        bg.sprite = color == SpaceColor.Red ? PlayPanel.Instance.MissingAnimRed : PlayPanel.Instance.MissingAnimBlue;

        score.text = string.Format("-{0}", s);
    }
}
