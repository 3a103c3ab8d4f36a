/*----iOS，Android都用此脚本 iOS:type="UnitySendMessage" Android:"AndroidUnitySendMessage"-----*/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

/// <summary>
/// Singleton kept across scene loads that calls Java methods on the Android activity by name and
/// runs the activation request against hostUrl.
/// </summary>
public class YQMessageReceiver : MonoBehaviour {

	public static YQMessageReceiver Instance = null;

    public bool isActive { get; set; }

    /*网址头*/
    public string hostUrl;
    /*请求加密串*/
    public string appKey;
    /*图片上传路径*/
    public string filePath;
    /*文件名*/
    public string fileName;
    public float[] srcpts = new float[8];
    public float[] iosSrcpts = new float[8];

    //网络请求对象
    private PostStream postStream;

    //UDID
    private string udidString;

    //相机的帧率
    public int camFPS;
    //识别的最大帧率
    public int detectedFPS;

    //当前玩到的关卡号
    public int tryPlayGuangKaIndex;

    //是否玩到最后一关
    public  bool isAllGuangKaCanPlay;

	//是否显示三盏灯关卡的入门锁
	public int ruMenLockOpenIndex;

    private AndroidJavaObject activity;

    /// <summary>
    /// Instance points to the most recently awakened receiver, and activation starts false until
    /// GameActived runs.
    /// </summary>
    void Awake()
    {
		DontDestroyOnLoad(this);
        Instance = this;
        isActive = false;
    }
    //Android平台初始化
    void Start(){
        //获取安卓当前的activity
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Later Java calls go to this activity, so SendMessageToMobile works only after Start has
        // run.
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        postStream = new PostStream();
        // appKey must be set before Start, because it is handed to postStream here as its secret
        // key.
        postStream.setSecretKey(appKey);
    }

	//给android上发消息,java中制定几个类在这儿实现 android层提供接口时有参数时
	public void SendMessageToMobile(String method)
	{
		// Calls the named Java method with no arguments. In the overload below the string array
		// becomes the params array, so each string is a separate argument.
		activity.Call (method);
	}
	public void SendMessageToMobile(String method,String[] args)
	{
		activity.Call (method,args);
	}

	void Update(){

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Keyboard shortcuts on Android or the Windows editor: R marks the game active
            // directly, and A feeds a sample message through SetActiveCode.
            if (Input.GetKeyDown(KeyCode.R))
            {
                GameActived("");
            }
            else if (Input.GetKeyDown(KeyCode.A))
            {
                SetActiveCode("{\"code\":\"ACTIVATION_CODE_PLACEHOLDER\",\"udid\":\"123456789123\"}");
            }

        }
		
	}

    //激活处理
    public void GameActived(string msg)
    {
        isActive = true;

    }

	//未激活处理
	public void NotActived(string msg)
	{
        // Shows ChapterSelection's button through IsJiHuoBtnVisible(true); the success replies in
        // IActive hide it again.
        ChapterSelection.Instance.IsJiHuoBtnVisible(true);
	}

    //激活码处理
	public void SetActiveCode(string msgStr)
	{
        string codeStr;
        string udidStr;
        // Expects JSON with "code" and "udid" fields. The udid is kept in udidString because
        // saveUdidToMobile sends it after a successful reply.
        JSONNode jsonNode = JSON.Parse(msgStr);
        codeStr = (string)jsonNode["code"];
        udidStr = (string)jsonNode["udid"];

        ZenvivoActiveUITips._instance.ShowLoadingTip();

        udidString = udidStr;

        StartCoroutine(IActive(codeStr, udidStr));
	}

    //激活物理灯
    private IEnumerator IActive(string codeStr, string udidStr)
    {
        // Builds the request body with postStream and posts it with its headers; yielding the WWW
        // resumes once a response or an error arrives.
        postStream.BeginWrite(true);
        postStream.Write("code", codeStr);
        postStream.Write("udid", udidStr);
        postStream.EndWrite();

        WWW www = new WWW(hostUrl, postStream.BYTES, postStream.Headers);
        yield return www;

        ZenvivoActiveUITips._instance.HideLoadingTips();

        // Any transport error shows the no-network tip and skips reading the body.
        if (www.error != null)
        {
            ZenvivoActiveUITips._instance.ShowNotNetTip();
        }
        else
        {
            string resultStr = string.Empty; ;
            postStream.BeginRead(www, true);
            postStream.ReadString(ref resultStr);
            // EndRead reports whether the reply could be read, and if not the raw text is only
            // logged.
            bool ok = postStream.EndRead();

            if (ok)
            {
                // Both success replies hide the button, show the success tip, set isActive and
                // save the udid. Each error reply maps to its own tip, while "update device udid
                // error" is only logged and other text is ignored.
                if (resultStr == "verify device succeed")
                {
                    Debug.Log("verify device succeed");
                    ChapterSelection.Instance.IsJiHuoBtnVisible(false);
                    ZenvivoActiveUITips._instance.ShowActivedSuccessTip();
                    GameActived("");

                    //激活成功的UDID保存到Android本地
                    saveUdidToMobile();
                }
                else if(resultStr=="device had verified"){
                    Debug.Log("device had verified");
                    ChapterSelection.Instance.IsJiHuoBtnVisible(false);
                    ZenvivoActiveUITips._instance.ShowActivedSuccessTip();
                    GameActived("");

                    //激活成功的UDID保存到Android本地
                    saveUdidToMobile();
                }
                else if (resultStr == "more than device error")
                {
                    Debug.Log("more than device error");
                    ZenvivoActiveUITips._instance.ShowActivedThreeJiTip();
                }
                else if (resultStr == "verification core error")
                {
                    Debug.Log("verification core error");
                    ZenvivoActiveUITips._instance.ShowActiveMaErrorTip();
                }
                else if (resultStr == "database error")
                {
                    Debug.Log("database error");
                    ZenvivoActiveUITips._instance.ShowSystemBusyTip();
                }
                else if (resultStr == "update device udid error")
                {
                    Debug.Log("update device udid error");
                }
            }
            else
            { 
                UnityEngine.Debug.Log("return:" + www.text);
            }
        }

        // Runs after every branch, the network error path included.
        ZenvivoActiveUITips._instance.HideLoadingAndServerTips();
    }
    //存储激活成功的UDID到Android本地
    void saveUdidToMobile()
    {
        // The Java saveUdid method receives filePath, fileName, then the udid from the last
        // SetActiveCode call.
        string[] args = new string[3];
        args[0] = filePath;
        args[1] = fileName;
        args[2] = udidString;

        SendMessageToMobile("saveUdid", args);
    }
}
