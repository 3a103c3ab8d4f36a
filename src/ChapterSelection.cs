/*
 * Chapter menu panel that hides itself and hands control to LevelSelection when the primer or
 * advance course is picked, and passes help and JiHuo requests to the mobile side through
 * YQMessageReceiver. InitChildren wires the buttons and sets Inited, and Hide and Show do nothing
 * until it has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ChapterSelection : YJPanel
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one held here.
    /// </summary>
    public static ChapterSelection Instance;

    private Transform content;
    private GameObject jihuoBtn;

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    protected override IEnumerator InitChildren()
    {
        content = transform.Find("Content");
        transform.Find("Content/ButtonArea/Primer").GetComponent<Button>().onClick.AddListener(OpenPrimer);
        transform.Find("Content/ButtonArea/Advance").GetComponent<Button>().onClick.AddListener(OpenAdvance);
        transform.Find("Content/ButtonArea/Self-selection").GetComponent<Button>().onClick.AddListener(OpenHelpUI);
        transform.Find("Content/JiHuoBtn").GetComponent<Button>().onClick.AddListener(BtnJiHuoClick);
        jihuoBtn = transform.Find("Content/JiHuoBtn").gameObject;

        // Marks loading as complete for the YJPanel base; Hide and Show also rely on Inited being
        // set here.
        Progress = 1;
        Inited = true;

        // Sends filePath and fileName concatenated as they stand, with no separator added.
        YQMessageReceiver.Instance.SendMessageToMobile("checkActiveStatus", new string[] { YQMessageReceiver.Instance.filePath + YQMessageReceiver.Instance.fileName });
        yield break;
    }

    private void OpenHelpUI()
    {
        YQMessageReceiver.Instance.SendMessageToMobile("openHelpView");
    }
    public void OpenPrimer()
    {
        Hide();
        LevelSelection.Instance.ShowPrimer();
    }

    public void OpenAdvance()
    {
        SoundManager.PlayButtonClick();
        Hide();
        LevelSelection.Instance.ShowAdvance();
    }

    public void Hide()
    {
        if (!Inited) return;

        content.gameObject.SetActive(false);
    }

    public void Show()
    {
        if (!Inited) return;

        content.gameObject.SetActive(true);
    }

    public void BtnJiHuoClick()
    {
        if (YQMessageReceiver.Instance.isActive)
        {
            return;
        }
        else
        {
            // When already active the click does nothing; otherwise letter detection and its
            // camera are stopped before the mobile view is asked to open.
            LetterDetection.Instance.ExitThreadAndStopCam();
            YQMessageReceiver.Instance.SendMessageToMobile("openActiveView");
        }
    }

    /// <summary>
    /// jihuoBtn is only assigned in InitChildren, so this needs that to have run first.
    /// </summary>
    public void IsJiHuoBtnVisible(bool isVisible)
    {
        jihuoBtn.SetActive(isVisible);
    }
}
