/*
 * Picks one of two help layouts from the screen's height-to-width ratio.
 */
using UnityEngine;

public class ZenvivoShuoMingYeControl : MonoBehaviour {
    private GameObject obj43, obj169;
    void Awake()
    {
        obj43 = transform.Find("Help34").gameObject;
        obj169 = transform.Find("Help916").gameObject;

        float a = Screen.height * 1f / Screen.width;
        // Only ratios from 1.6 up to 1.85 show Help916; a screen 1080 wide and 1920 high gives
        // about 1.78. Every other ratio, including 1.3 to 1.45, shows Help34.
        if (a >= 1.6f && a < 1.85f)
        {
            obj169.gameObject.SetActive(true);
            obj43.gameObject.SetActive(false);
        }
        else if (a > 1.3 && a < 1.45)
        {
            obj169.gameObject.SetActive(false);
            obj43.gameObject.SetActive(true);
        }
        else
        {
            obj169.gameObject.SetActive(false);
            obj43.gameObject.SetActive(true);
        }
    }
}
