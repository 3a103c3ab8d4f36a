/*
 * Controls one blank letter space: its background sprite, the letter shown in it, and its animator
 * flags. Init must run first, because it fills every field that the other methods use. It also
 * saves the starting sprite so that TurnOrigin can restore it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Missing : MonoBehaviour
{
    public SpaceColor Color;
    Image missingBg;
    Image letter;
    Animator anim;
    Sprite origin;
    public void Init()
    {
        missingBg = GetComponent<Image>();
        anim = GetComponent<Animator>();
        origin = missingBg.sprite;
        letter = transform.Find("Image").GetComponent<Image>();
        letter.gameObject.SetActive(false);
    }

    public void TurnRed(string l)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a call
        // made after destruction does nothing.
        if(this!=null)
        {
            missingBg.sprite = PlayPanel.Instance.MissingRed;
            letter.sprite = PlayPanel.Instance.Letters[l.ToUpper()];
            letter.gameObject.SetActive(true);
            Color = SpaceColor.Red;
        } 
    }

    public void TurnBlue(string l)
    {
        if(this!=null)
        {
            missingBg.sprite = PlayPanel.Instance.MissingBlue;
            letter.sprite = PlayPanel.Instance.Letters[l.ToUpper()];
            letter.gameObject.SetActive(true);
            Color = SpaceColor.Blue;
        }
    }

    public void TurnOrigin()
    {
        missingBg.sprite = origin;
        letter.gameObject.SetActive(false);
    }

    public void Highlight()
    {
        if(this != null)
        {
            anim.SetBool("Highlight",true);
        }
    }

    public void ShowAnim()
    {
        anim.SetBool("Show", true);
    }

    public void HideAnim()
    {
        anim.SetBool("Hide", true);
    }
    /// <summary>
    /// Only deactivates the object, so Init's saved state is still in place if the object is shown
    /// again.
    /// </summary>
    public void HideAnimDone()
    {
        gameObject.SetActive(false);
    }



    /// <summary>
    /// Clears each animator bool once its state is entered, which makes Highlight, Show and Hide
    /// act as one-shot triggers that can be set again.
    /// </summary>
    void Update()
    {
        if(anim==null)
        {
            return;
        }
        var info= anim.GetCurrentAnimatorStateInfo(0);
        if (info.IsName("Base Layer.missing"))
        {
            anim.SetBool("Highlight", false);
        }
        if(info.IsName("Base Layer.show"))
        {
            anim.SetBool("Show", false);
        }
        if(info.IsName("Base Layer.hide"))
        {
            anim.SetBool("Hide", false);
        }
    }
}
