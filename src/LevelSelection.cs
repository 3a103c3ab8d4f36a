/*
 * Singleton level-selection panel built on YJPanel. InitChildren finds the child parts,
 * initializes the primer and advance generators, the confirm panel and both test selections,
 * reports Progress and ends hidden. ShowPrimer and ShowAdvance point the background and interlayer
 * ScrollAlongContent components at the chosen ScrollRect, show the matching foreground, start
 * level generation and update the test icon. TryEnterGame opens the confirm panel for a level, and
 * EnterGame starts it through PlayManager. The test methods swap a test selection in and hide the
 * back button and test icon while it is open.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class LevelSelection : YJPanel
{
    public static LevelSelection Instance;

    public Sprite GreenLevel;
    public Sprite YellowLevel;
    public Sprite RedLevel;

    private Transform content;
    private Button back;

    private Transform primerTr;
    private Transform advanceTr;

    private PrimerGeneration primerGeneration;
    private AdvanceGenration advanceGenration;

    private Transform cover;

    private ScrollAlongContent bg_sac;
    private ScrollAlongContent inter_sac;
    private TestIcon testIcon;

    private ConfirmPanel confirmPanel;

    private AdvanceTestSelection advanceTestSelection;

    private LevelType selectedLevelType;
    public int selectedIndex;
    private PrimerTestSelection primerTestSelection;

    protected override void Awake()
    {
        base.Awake();
        // Instance is set in Awake, after base.Awake, so other code can reach the panel through it
        // from then on.
        Instance = this;
    }

    protected override IEnumerator InitChildren()
    {
        content = transform.Find("Content");
        back = content.Find("Back").GetComponent<Button>();

        primerTr = content.Find("Primer_Foreground");
        advanceTr = content.Find("Advance_Foreground");

        cover = content.Find("Cover");

        testIcon = content.Find("TestIcon").GetComponent<TestIcon>();
        testIcon.Init();

        bg_sac = content.Find("Background").GetComponent<ScrollAlongContent>();
        inter_sac = content.Find("Interlayer").GetComponent<ScrollAlongContent>();

        back.onClick.AddListener(OnBack);

        // Progress is set to half after the quick lookups, and a frame passes before the
        // generators are initialized.
        Progress = 0.5f;
        yield return null;

        primerGeneration = GetComponent<PrimerGeneration>();
        primerGeneration.Init();
        advanceGenration = GetComponent<AdvanceGenration>();
        advanceGenration.Init();

        confirmPanel = content.Find("ConfirmPanel").GetComponent<ConfirmPanel>();
        confirmPanel.Init();

        advanceTestSelection = content.Find("AdvanceTestSelection").GetComponent<AdvanceTestSelection>();
        advanceTestSelection.Init();

        primerTestSelection = content.Find("PrimerTestSelection").GetComponent<PrimerTestSelection>();
        primerTestSelection.Init();

        Progress = 1.0f;

        // Inited is set before Hide, because Hide and Show return at once while it is false.
        Inited = true;

        Hide();

        yield return null;
    }

    private void OnBack()
    {
        Hide();

        ChapterSelection.Instance.Show();
    }

    public void ShowPrimer()
    {
        // Loading is shown first; the generator's coroutine ends it later through
        // LoadingPanel.LoadingDone.
        LoadingPanel.ShowLoading();

        // Both scrolling layers follow the same ScrollRect as the active foreground.
        bg_sac.ScrollContent = primerTr.Find("ScrollRect").GetComponent<ScrollRect>();
        inter_sac.ScrollContent = bg_sac.ScrollContent;

        Show();

        primerTr.gameObject.SetActive(true);
        advanceTr.gameObject.SetActive(false);

        primerGeneration.GenerateLevels();

        testIcon.ShowPrimer();
    }

    public void ShowAdvance()
    {
        LoadingPanel.ShowLoading();

        bg_sac.ScrollContent = advanceTr.Find("ScrollRect").GetComponent<ScrollRect>();
        inter_sac.ScrollContent = bg_sac.ScrollContent;

        Show();

        primerTr.gameObject.SetActive(false);
        advanceTr.gameObject.SetActive(true);

        advanceGenration.GenerateLevels();

        testIcon.ShowAdvance();
    }

    public void Hide()
    {
        if (!Inited) return;

        content.gameObject.SetActive(false);

        // Only the primer foreground is deactivated here; ShowPrimer and ShowAdvance set both
        // foregrounds explicitly.
        primerTr.gameObject.SetActive(false);

        SoundManager.StopSelectionBg();
    }

    public void Show()
    {
        if (!Inited) return;

        content.gameObject.SetActive(true);

        SoundManager.PlaySelectionBg();
    }

    public void TryEnterGame(LevelType type, int index)
    {
        selectedLevelType = type;
        // index is zero-based. The generator gets index + 1, the one-based key used in
        // LevelButtons, as the start of the next marker walk, raised to the current progress if it
        // is lower.
        selectedIndex = index;
        confirmPanel.ShowLevel(selectedLevelType, selectedIndex);

        if(type == LevelType.Primer)
        {
            primerGeneration.AssignEnterLevel(index + 1);
        }else
        {
            advanceGenration.AssignEnterLevel(index + 1);
        }
    }

    public void EnterGame()
    {
        Hide();
        // This uses the selection stored by the last TryEnterGame call.
        PlayManager.Instance.StartPlay(selectedLevelType, selectedIndex);
    }

    public void TryEnterTest(LevelType type)
    {
        if(type == LevelType.Primer)
        {
            OpenPrimerTestSelection();
        }

        if (type == LevelType.Advance)
        {
            OpenAdvanceTestSelection();
        }
    }

    private void OpenPrimerTestSelection()
    {
        primerTestSelection.Open();
        // While a test selection is open, the back button and test icon are hidden; the Close
        // methods restore them.
        back.gameObject.SetActive(false);
        testIcon.gameObject.SetActive(false);
    }

    public void ClosePrimerTestSelection()
    {
        primerTestSelection.Hide();
        back.gameObject.SetActive(true);
        testIcon.gameObject.SetActive(true);
    }

    private void OpenAdvanceTestSelection()
    {
        advanceTestSelection.Open();
        back.gameObject.SetActive(false);
        testIcon.gameObject.SetActive(false);
    }

    public void CloseAdvanceTestSelection()
    {
        advanceTestSelection.Hide();
        back.gameObject.SetActive(true);
        testIcon.gameObject.SetActive(true);
    }

    public void EnterAdvanceTest(bool isHard)
    {
        Hide();
        PlayManager.Instance.StartTest(LevelType.Advance, isHard, 1);
        // The selection is closed after StartTest, which also re-enables the back button and the
        // test icon.
        CloseAdvanceTestSelection();
    }

    private void EnterPrimerTest()
    {
        Hide();
        PlayManager.Instance.StartTest(LevelType.Primer, false, 1);
    }

    public void ShowCover()
    {
        cover.gameObject.SetActive(true);
    }

    public void HideCover()
    {
        cover.gameObject.SetActive(false);
    }

}
