/*
 * Drives an activation tips overlay made of a loading indicator, a mask object and one text line
 * for server result messages. Awake caches the three children and publishes the component through
 * the static _instance, so other code can reach it without a reference. ShowLoadingTip activates
 * the overlay. Each result method hides the loader and shows its message from fromServerTipShuZu
 * by a fixed index. HideLoadingAndServerTips hides the whole overlay two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZenvivoActiveUITips : MonoBehaviour {

    /// <summary>
    /// This is assigned in Awake, so it stays null until the object has been active once. A later
    /// instance overwrites it.
    /// </summary>
    public static ZenvivoActiveUITips _instance;

    private GameObject jihuoLoadingTip;

    private GameObject zhezhaoObj;

    /// <summary>
    /// 从服务器查检的锚文本框
    /// </summary>
    private Text fromServerTip;
    /// <summary>
    /// 显示从服务器查检状态的文本字符串
    /// </summary>
    private string[] fromServerTipShuZu = { "请在联网状态下激活应用", "激活成功", "一个激活码只能激活3台设备", "激活码错误", "系统繁忙" };

    private void Awake()
    {
        jihuoLoadingTip = transform.Find("JiHuoLoadingTip").gameObject;
        zhezhaoObj = transform.Find("ZheZhao").gameObject;
        fromServerTip = transform.Find("Tip").GetComponent<Text>();
        _instance = this;      
    }

    #region//加载页面

    /// <summary>
    /// 显示加载页面
    /// </summary>
    public void ShowLoadingTip()
    {
        // The panel is reactivated first because HideZhengTi deactivates it. The mask is never
        // turned off directly; it disappears along with its parent.
        gameObject.SetActive(true);
        zhezhaoObj.gameObject.SetActive(true);
        jihuoLoadingTip.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏加载页面
    /// </summary>
    public void HideLoadingTips()
    {
        // Hides only the loader and leaves the mask, message and panel as they are.
        jihuoLoadingTip.gameObject.SetActive(false);
    }

    #endregion

    #region//显示从服务器查询应用状态的消息
    /// <summary>
    /// 隐藏加载页面、大框架，查询的消息
    /// </summary>
    public void HideLoadingAndServerTips()
    {
        // Invoke finds the method by name, so renaming HideZhengTi breaks this without a compile
        // error. A ShowLoadingTip call made during the two-second delay is undone when the pending
        // hide fires.
        Invoke("HideZhengTi", 2f);
    }

    private void HideZhengTi()
    {
        // The message is deactivated too, so the next ShowLoadingTip shows the loader without the
        // old text. Whichever result method runs next turns the message back on.
        jihuoLoadingTip.gameObject.SetActive(false);
        fromServerTip.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 未联网
    /// </summary>
    public void ShowNotNetTip()
    {
        // Hiding the loader before showing the text keeps only one of the two visible. None of the
        // result methods activate the panel, so it must already be shown.
        jihuoLoadingTip.gameObject.SetActive(false);
        fromServerTip.gameObject.SetActive(true);
        fromServerTip.text = fromServerTipShuZu[0];
    }

    /// <summary>
    /// 激活成功
    /// </summary>
    public void ShowActivedSuccessTip()
    {
        jihuoLoadingTip.gameObject.SetActive(false);
        fromServerTip.gameObject.SetActive(true);
        fromServerTip.text = fromServerTipShuZu[1];
    }

    /// <summary>
    /// 已经每个激活码激活了3次
    /// </summary>
    public void ShowActivedThreeJiTip()
    {
        jihuoLoadingTip.gameObject.SetActive(false);
        fromServerTip.gameObject.SetActive(true);
        fromServerTip.text = fromServerTipShuZu[2];
    }

    /// <summary>
    /// 激活码错误
    /// </summary>
    public void ShowActiveMaErrorTip()
    {
        jihuoLoadingTip.gameObject.SetActive(false);
        fromServerTip.gameObject.SetActive(true);
        fromServerTip.text = fromServerTipShuZu[3];
    }

    /// <summary>
    /// 服务器未知错误
    /// </summary>
    public void ShowSystemBusyTip()
    {
        jihuoLoadingTip.gameObject.SetActive(false);
        fromServerTip.gameObject.SetActive(true);
        fromServerTip.text = fromServerTipShuZu[4];
    }

    #endregion

}
