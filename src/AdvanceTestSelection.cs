/*
 * Panel with Normal, Hard and Return buttons that pass each choice to the LevelSelection
 * singleton: Normal enters the test with false, Hard with true, and Return closes the panel. Init
 * wires the listeners and must run before the buttons respond; calling it again adds each listener
 * a second time.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvanceTestSelection : MonoBehaviour
{
    Button normal;
    Button hard;
    Button back;
    public void Init()
    {
        normal = transform.Find("Normal").GetComponent<Button>();
        hard = transform.Find("Hard").GetComponent<Button>();
        back = transform.Find("Return").GetComponent<Button>();

        normal.onClick.AddListener(Normal);
        hard.onClick.AddListener(Hard);
        back.onClick.AddListener(Back);
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Back()
    {
        LevelSelection.Instance.CloseAdvanceTestSelection();
    }

    void Hard()
    {
        LevelSelection.Instance.EnterAdvanceTest(true);
    }

    void Normal()
    {
        LevelSelection.Instance.EnterAdvanceTest(false);
    }

    
}
