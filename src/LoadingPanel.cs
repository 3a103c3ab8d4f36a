/*
 * Singleton loading bar. Start begins loading the "game" scene, and while it loads, Update maps
 * the operation's progress into the first half of the bar. Afterwards, other code moves the bar
 * with SetProgress or AppenProgress and closes it with LoadingDone. The static wrappers do nothing
 * until an instance has woken.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour
{

    public static LoadingPanel Instance;

    private Transform content;
    private Slider loadingBar;
    private AsyncOperation aop;
    private float progress;

    private float sceneLoadingPercentage = 0.5f;

    private void Awake()
    {
        Instance = this;
    }
   
    private void Start()
    {
        content = transform.Find("Content");
        loadingBar = transform.Find("Content/Slider").GetComponent<Slider>();

        LoadScene("game");
    }

    private void Update()
    {
        if (aop == null) return;

        // With sceneLoadingPercentage 0.5, operation progress 0.9 shows as 0.45. While aop is set,
        // this overwrites any SetProgress value every frame.
        progress = (aop.progress) * sceneLoadingPercentage;

        UpdateProgress();
    }

    public static void ShowLoading()
    {
        if (Instance == null) return;

        Instance.BeginLoading();
    }

    public static void LoadScene(string scene)
    {
        if (Instance == null) return;
        Instance.StartCoroutine(Instance.LoadSceneAsync(scene));
    }

    public static void LoadingDone()
    {
        if (Instance == null) return;
        Instance.LoadindProgressDone();
    }

    /// <summary>
    /// 总进度和Scene进度的百分比分配
    /// </summary>
    public static void AppenProgress(float progress)
    {
        if (Instance == null) return;
        Instance.AppenLoadSceneProgress(progress);
    }

    public static void SetProgress(float p)
    {
        if (Instance == null) return;
        Instance.progress = p;
        Instance.UpdateProgress();
    }

    private void AppenLoadSceneProgress(float p)
    {
        // The value is added to the scene share: AppenProgress(0.3) gives 0.8.
        progress = sceneLoadingPercentage + p;

        UpdateProgress();
    }

    private void LoadindProgressDone()
    {
        // The bar is reset to 0 before hiding, so the next showing starts empty.
        progress = 0;

        UpdateProgress();

        content.gameObject.SetActive(false);
    }


    private void BeginLoading()
    {
        progress = 0;

        UpdateProgress();

        content.gameObject.SetActive(true);
    }

    IEnumerator LoadSceneAsync(string scene)
    {
        progress = 0;
        UpdateProgress();

        aop = Application.LoadLevelAsync(scene);
        yield return aop;

        progress = sceneLoadingPercentage;
        UpdateProgress();

        // Clearing aop stops Update from overwriting the bar.
        aop = null;
    }

    private void UpdateProgress()
    {
        loadingBar.value = progress;
    }
}
