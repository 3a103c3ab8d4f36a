/*
 * Test entry icon. ShowPrimer and ShowAdvance store the type, write the test count into the label
 * and show the icon only when there are at least Threshold (3) entries. A click hands the stored
 * type to LevelSelection.TryEnterTest.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestIcon : MonoBehaviour
{
    private Text count;

    private int Threshold = 3;

    private LevelType type;

    public void Init()
    {
        count = transform.Find("Text").GetComponent<Text>();

        GetComponent<Button>().onClick.AddListener(EnterTest);
    }

    public void ShowPrimer()
    {
        type = LevelType.Primer;

        var testCount = DataStore.Instance.GetPrimerTest().Count;
        count.text = string.Format("单词量{0}", testCount);
        gameObject.SetActive(testCount >= Threshold);
    }

    public void ShowAdvance()
    {
        type = LevelType.Advance;

        var testCount = DataStore.Instance.GetAdvanceNormalTest().Count;
        count.text = string.Format("单词量{0}", testCount);
        gameObject.SetActive(testCount >= Threshold);
    }

    private void EnterTest()
    {
        LevelSelection.Instance.TryEnterTest(type);
    }

}
