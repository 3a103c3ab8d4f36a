using UnityEngine;
using UnityEngine.UI;

public class PassAnimObject : MonoBehaviour
{
    Image bg;
    Text score;
    /// <summary>
    /// Red picks red; s shows as a gain, e.g. the default 2 becomes "+2".
    /// </summary>
    public void SetContent(SpaceColor color,int s = 2)
    {
        
        bg = transform.Find("Image").GetComponent<Image>();
        score = transform.Find("Text").GetComponent<Text>();

        bg.sprite = color == SpaceColor.Red ? PlayPanel.Instance.MissingAnimRed : PlayPanel.Instance.MissingAnimBlue;

        score.text = string.Format("+{0}",s);
    }
}
