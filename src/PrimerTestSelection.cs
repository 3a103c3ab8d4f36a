/*
 * Primer test picker. ABC, Normal and Hard hide the level selection, then close this picker
 * through LevelSelection, which also brings back the back button and test icon. Each then starts a
 * primer test with third argument 1, 2 or 3, while Return only closes the picker. Init must run
 * before the buttons respond.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrimerTestSelection : MonoBehaviour
{
    private Button abcBtn;
    private Button normal;
    private Button hard;
    private Button back;

    public void Init()
    {
        normal = transform.Find("Normal").GetComponent<Button>();
        hard = transform.Find("Hard").GetComponent<Button>();
        back = transform.Find("Return").GetComponent<Button>();
        abcBtn = transform.Find("ABC").GetComponent<Button>();

        normal.onClick.AddListener(Normal);
        hard.onClick.AddListener(Hard);
        back.onClick.AddListener(Back);

        abcBtn.onClick.AddListener(ABCBtnClick);
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Back()
    {
        LevelSelection.Instance.ClosePrimerTestSelection();
    }

    /// <summary>
    /// isHard stays false for all three primer entries; only the third argument differs.
    /// </summary>
    private void ABCBtnClick()
    {
        HideLevelSelection();
        Back();
        PlayManager.Instance.StartTest(LevelType.Primer, false, 1);
    }
    private void Normal()
    {
        HideLevelSelection();
        Back();
        PlayManager.Instance.StartTest(LevelType.Primer, false, 2);
    }

    private void Hard()
    {
        HideLevelSelection();
        Back();
        PlayManager.Instance.StartTest(LevelType.Primer, false, 3);
    }

    private void HideLevelSelection()
    {
        LevelSelection.Instance.Hide();
    }
}
