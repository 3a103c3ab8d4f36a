/*
 * Sets up a missing-answer animation object. A color of 0 picks the red background and any other
 * value picks blue. The letter sprite is looked up by the uppercased letter.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissingAnimObject : MonoBehaviour
{
    Image bg;
    Image letter;

    public void SetContent(int color,string l)
    {
        bg = transform.Find("Image").GetComponent<Image>();
        letter = transform.Find("Letter").GetComponent<Image>();

        bg.sprite = color == 0 ? PlayPanel.Instance.MissingAnimRed : PlayPanel.Instance.MissingAnimBlue;

        letter.sprite = PlayPanel.Instance.Letters[l.ToUpper()];

    }
}
