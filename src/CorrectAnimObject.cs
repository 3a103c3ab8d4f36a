/*
 * Sets the background and letter images for a correct-answer animation object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CorrectAnimObject : MonoBehaviour
{
    Image bg;
    Image letter;

    public void SetContent(int color, string l)
    {
        bg = transform.Find("Image").GetComponent<Image>();
        letter = transform.Find("Letter").GetComponent<Image>();

        // A color of 0 picks the red sprite and any other value picks blue.
        bg.sprite = color == 0 ? PlayPanel.Instance.RedCorrectSpace : PlayPanel.Instance.BlueCorrectSpace;

        // Letters is looked up by the uppercased letter, so "a" and "A" give the same sprite.
        letter.sprite = PlayPanel.Instance.Letters[l.ToUpper()];

    }
}
