/*
 * Handles the quit button on a tips panel: it clears PlayPanel's tips flag, sets
 * GameInfoSet.gameTimer to zero, restarts through PlayPanel and then destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Play30TipsPanel : MonoBehaviour {
    private Button btnQuit;
    private void Awake()
    {
        btnQuit = transform.Find("BtnQuit").GetComponent<Button>();
        btnQuit.onClick.AddListener(BtnQuitClick);
    }

    private void BtnQuitClick()
    {
        PlayPanel.Instance.isGameTipsUI = false;
        GameInfoSet.gameTimer = 0f;
        PlayPanel.Instance.OnPauseRestart();
        Destroy(gameObject);
    }
}
