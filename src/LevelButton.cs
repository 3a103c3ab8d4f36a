/*
 * One level node on the selection map. Buttons built by a Section get their number through Init,
 * while the five bottom buttons carry a preset Index and use InitBottom. Both paths find the Image
 * and Text children, hook the click, hide the button beyond the level count and register it with
 * the LevelGenration under its one-based number. Index then holds the zero-based level, which
 * ShowLevel passes to LevelSelection.TryEnterGame after the trial and unlock checks. Refresh
 * recolors the node against DataStore progress, and GetPosPosition gives the spot the position
 * marker moves to.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    private Image levelImage;
    private Text levelText;

    public LevelType Type;
    public int Index;

    public void Init(int index, LevelGenration genration)
    {
        
        // Section numbers start at 1, after the bottom five: index 1 gives Index 5, label "6" and
        // dictionary key 6.
        Index = index+5-1;
        Type = genration.Type;

        levelImage = transform.Find("Image").GetComponent<Image>();
        levelText = transform.Find("Text").GetComponent<Text>();

        levelText.text = (index + 5).ToString();

        GetComponent<Button>().onClick.AddListener(ShowLevel);

        DetermineVisible();

        genration.AssignLevelbutton(Index+ 1, this);
    }

    public void InitBottom(LevelGenration genration)
    {
        Type = genration.Type;

        levelImage = transform.Find("Image").GetComponent<Image>();
        levelText = transform.Find("Text").GetComponent<Text>();

        levelText.text = Index.ToString();

        GetComponent<Button>().onClick.AddListener(ShowLevel);

        DetermineVisible();

        genration.AssignLevelbutton(Index, this);

        // The preset Index is one-based while it is used for the label and the key. This decrement
        // then turns it zero-based, so it must stay last.
        Index = Index - 1;
    }

    private void ShowLevel()
    {
        // Once this level reaches the trial limit and the app is not activated, the camera
        // is stopped and the phone is asked to open activation instead of entering.
        if (Index >= YQMessageReceiver.Instance.tryPlayGuangKaIndex && !YQMessageReceiver.Instance.isActive)
        {
            LetterDetection.Instance.ExitThreadAndStopCam();
            YQMessageReceiver.Instance.SendMessageToMobile("openActiveView");
            return;
        }
        if (!CanEnter())
        {
            SoundManager.PlayUnlock();
            return;
        }
        LevelSelection.Instance.TryEnterGame(Type, Index);
    }

    private void DetermineVisible()
    {
        if (Type == LevelType.Primer)
        {
            // Index is zero-based, so with 12 primer levels Index 11 stays shown and Index 12 is
            // hidden. Other types keep their active state.
            gameObject.SetActive(DataStore.Instance.GetPrimer().Levels.Count > Index );
        }
        if (Type == LevelType.Advance)
        {
            gameObject.SetActive(DataStore.Instance.GetAdvance().Levels.Count > Index );
        }
    }

    private bool CanEnter()
    {
        var current = 0;
        // mine is the one-based level number. The all-levels flag wins first, then primer levels
        // up to ruMenLockOpenIndex are open; otherwise mine must not exceed current, so with
        // current 7 only levels 1 to 7 enter.
        var mine = Index + 1;
        if (Type == LevelType.Primer)
        {
            current = DataStore.Instance.GetCurrentPrimerIndex();
        }else
        {
            current = DataStore.Instance.GetCurrentAdvanceIndex();
        }
        if (YQMessageReceiver.Instance.isAllGuangKaCanPlay)
        {
            return true;
        }
        if (mine <= YQMessageReceiver.Instance.ruMenLockOpenIndex && Type == LevelType.Primer)
        {
            return true;
        }
        else
        {
            return mine <= current;
        }
    }

    public void Refresh(bool playSound = false)
    {
        // For a type other than Primer or Advance, current stays 0, so the button falls into the
        // later-level branch.
        var current = 0;

        var mine = Index + 1;
        if (Type == LevelType.Primer)
        {
            current = DataStore.Instance.GetCurrentPrimerIndex(true);
        }

        if (Type == LevelType.Advance)
        {
            current = DataStore.Instance.GetCurrentAdvanceIndex(true);
        }

        // Levels before the current one get the red sprite and the current one gets yellow, both
        // at 72 units with the label lowered by 15. Sounds play only when playSound is set, as
        // during the marker walk.
        if (mine < current)
        {
            levelImage.sprite = LevelSelection.Instance.RedLevel;
            levelImage.GetComponent<RectTransform>().sizeDelta = new Vector2(72, 72);
            levelText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -15f);

            if (playSound) SoundManager.PlayLevelButtonPass();
        }
        else if (mine == current)
        {
            levelImage.sprite = LevelSelection.Instance.YellowLevel;
            levelImage.GetComponent<RectTransform>().sizeDelta = new Vector2(72, 72);
            levelText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -15f);

            if (playSound) SoundManager.PlayLevelButtonUnlock();
        }
        else if (mine > current)
        {
            // Later levels opened by the same flags as CanEnter look red but play no sound. Locked
            // ones get the smaller 48-unit green sprite with a centered label.
            if (YQMessageReceiver.Instance.isAllGuangKaCanPlay || mine <= YQMessageReceiver.Instance.ruMenLockOpenIndex && Type == LevelType.Primer)
            {
                levelImage.sprite = LevelSelection.Instance.RedLevel;
                levelImage.GetComponent<RectTransform>().sizeDelta = new Vector2(72, 72);
                levelText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -15f);
            }
            else
            {
                levelImage.sprite = LevelSelection.Instance.GreenLevel;
                levelImage.GetComponent<RectTransform>().sizeDelta = new Vector2(48, 48);
                levelText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }
        }


    }

    public Vector3 GetPosPosition()
    {
        // The marker target is the label's world position shifted 5.5 units left on x.
        var nt = levelText.GetComponent<RectTransform>();
        return new Vector3(nt.position.x  - 5.5f, nt.position.y, nt.position.z);
    }


}
