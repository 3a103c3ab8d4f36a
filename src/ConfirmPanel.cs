/*
 * Shows a level's details in a popup and enters the game from it. Init must run first: it caches
 * the children under Content and wires the buttons. ShowLevel fills the texts from DataStore and
 * shows the panel. Go then enters the selected level, unless the selection is gated.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPanel : MonoBehaviour {

	private Transform content;

	private Text levelText;
	private Button closeBtn;
	private Text descText;
	private Button goBtn;

	public void Init(){
		content = transform.Find ("Content");

		levelText = content.Find ("Level").GetComponent<Text> ();
		closeBtn = content.Find ("Close").GetComponent<Button> ();
		descText = content.Find ("Desc").GetComponent<Text> ();
		goBtn = content.Find ("Go").GetComponent<Button> ();

		closeBtn.onClick.AddListener (Hide);
		goBtn.onClick.AddListener (EnterGame);

		Hide ();
	}

	public void ShowLevel(LevelType type, int index){
		try{
			// Other level types leave this null, so the next step throws and the catch only logs,
			// without showing the panel.
			Level level=null;
			if(type == LevelType.Primer){
				level = DataStore.Instance.GetPrimer().Levels[index];
			}
			if(type == LevelType.Advance){
				level = DataStore.Instance.GetAdvance().Levels[index];
			}


			// The index is zero-based, so index 0 is displayed as 1.
			levelText.text = string.Format("关卡{0}",index+1);
			descText.text = string.Format("本关一共有{0}题，需要超过{1}分才能闯关成功，加油！",level.ActualExercises.Count,level.PassScore);
			 
			Show();
		}
		catch(System.Exception ex){
			Debug.LogError(ex.ToString());
		}
	}

	private void EnterGame(){
		// At or past tryPlayGuangKaIndex while isActive is false, the camera stops, the mobile
		// side is messaged, and the panel stays open.
		if (LevelSelection.Instance.selectedIndex>=YQMessageReceiver.Instance.tryPlayGuangKaIndex && !YQMessageReceiver.Instance.isActive) {
			LetterDetection.Instance.ExitThreadAndStopCam();
			YQMessageReceiver.Instance.SendMessageToMobile ("openActiveView");
			return;
		}


		LevelSelection.Instance.EnterGame ();
		Hide ();
	}

	private void Hide(){
		gameObject.SetActive (false);
	}

	private void Show(){
		gameObject.SetActive (true);

		SoundManager.PlayShowPanel ();
	}

}
