/*
 * Logs this object's RectTransform anchored position once during Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAnchorSizeDelta : MonoBehaviour {

    private RectTransform btnTrans;

    private void Awake()
    {
        // The RectTransform is cached first because BtnClick reads it right away.
        btnTrans = GetComponent<RectTransform>();
        BtnClick();
    }

    private void BtnClick()
    {
        print(" poxX: " + btnTrans.anchoredPosition.x +"  poxY: "+ btnTrans.anchoredPosition.y);
    }

}
