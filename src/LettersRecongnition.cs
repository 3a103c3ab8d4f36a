/*
 * Recognises letter cards in the camera feed and prints them over the live picture. LetterObject
 * turns a pair of byte codes into a letter and a colour. LettersRecongnition opens the camera,
 * sets a flip mode and a corner mapping with AlgorithmInstance, and runs a worker thread. The
 * worker takes each 640x480 frame that Update copied into mTextureData, fills two 64-byte result
 * arrays through AlgorithmInstance.DetectLetters and raises mDetectCompleted. OnGUI draws the
 * camera image and, while that flag is set, lists the letters up to the first zero code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Holds one recognised letter and its colour, decoded from the byte codes that the detector writes
/// into the result arrays.
/// </summary>
public class LetterObject {
	public char mLetter;
	public Color mColor;
	
	public LetterObject(byte letterCode, byte colorCode) {
		initChar(letterCode);
		initColor(colorCode);
	}
	
	#region N-Private Members

	/// <summary>
	/// Codes 0x01 to 0x1A map in order to 'A' to 'Z', so 0x03 gives 'C'. Any other code, including
	/// zero, gives '\0'.
	/// </summary>
	void initChar (byte letterCode) {
		switch(letterCode) {
			case 0x01:
				mLetter = 'A';
				break;
			case 0x02:
				mLetter = 'B';
				break;
			case 0x03:
				mLetter = 'C';
				break;
			case 0x04:
				mLetter = 'D';
				break;
			case 0x05:
				mLetter = 'E';
				break;
			case 0x06:
				mLetter = 'F';
				break;
			case 0x07:
				mLetter = 'G';
				break;
			case 0x08:
				mLetter = 'H';
				break;
			case 0x09:
				mLetter = 'I';
				break;
			case 0x0A:
				mLetter = 'J';
				break;
			case 0x0B:
				mLetter = 'K';
				break;
			case 0x0C:
				mLetter = 'L';
				break;
			case 0x0D:
				mLetter = 'M';
				break;
			case 0x0E:
				mLetter = 'N';
				break;
			case 0x0F:
				mLetter = 'O';
				break;
			case 0x10:
				mLetter = 'P';
				break;
			case 0x11:
				mLetter = 'Q';
				break;
			case 0x12:
				mLetter = 'R';
				break;
			case 0x13:
				mLetter = 'S';
				break;
			case 0x14:
				mLetter = 'T';
				break;
			case 0x15:
				mLetter = 'U';
				break;
			case 0x16:
				mLetter = 'V';
				break;
			case 0x17:
				mLetter = 'W';
				break;
			case 0x18:
				mLetter = 'X';
				break;
			case 0x19:
				mLetter = 'Y';
				break;
			case 0x1A:
				mLetter = 'Z';
				break;
			default:
				mLetter = '\0';
				break;
		}
	}
	
	/// <summary>
	/// Only 0x01 (red) and 0x02 (blue) are mapped, and every other code falls back to black.
	/// </summary>
	void initColor (byte colorCode) {
		switch(colorCode) {
			case 0x01:
				mColor = Color.red;
				break;
			case 0x02:
				mColor = Color.blue;
				break;
			default:
				mColor = Color.black;
				break;
		}
	}

	#endregion // N-Private Members
}

public class LettersRecongnition : MonoBehaviour {
	#region N-Private Members

	private WebCamTexture mWebCamTexture;
	private Color32[] mTextureData;
	private int mTextureWidth;
	private int mTextureHeight;
	private int mScreenWidth;
	private int mScreenHeight;
	
	// For Thread to deal detect thing.
	private string mWebCamName = System.String.Empty;
	private bool mIsDetecting = true;
	private Thread mDetectThread;
	/// <summary>
	/// These are the result buffers for DetectLetters, 64 entries each. Index i of both arrays
	/// describes the same letter, and OnGUI stops at the first zero letter code.
	/// </summary>
	private byte[] mDetectedLetters = new byte[64];
	private byte[] mDetectedColors = new byte[64];
	private bool mDetectCompleted = false;
	
	private int mDstImgWidth = 480, mDstImgHeight = 680;

	#endregion // N-Private Members

	#region N-MonoBehaviour Methods

	void Awake(){
		//关闭自动睡眠
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	// Use this for initialization
	void Start () {
		mScreenWidth = Screen.width;
		mScreenHeight = Screen.height;
		
		// Start capture web camera.
		StartCoroutine(ShowCamera());
		
		// Set flip mode.
		AlgorithmInstance.SetFilpImage(0);
		
		float[] pntSrc = new float[8];
		float[] pntDst = new float[8];
		
		// 桌面数字卡处理
		pntSrc[0] = 545; pntSrc[1] = 0;
		pntSrc[2] = 545; pntSrc[3] = 480;
		pntSrc[4] = 150; pntSrc[5] = 380;
		pntSrc[6] = 150; pntSrc[7] = 100;
		
		pntDst[0] = 0; pntDst[1] = 0;
		pntDst[2] = mDstImgWidth; pntDst[3] = 0;
		pntDst[4] = mDstImgWidth; pntDst[5] = mDstImgHeight;
		pntDst[6] = 0; pntDst[7] = mDstImgHeight;
		
		
		// The source corners are fixed positions in the camera frame, and the destination corners
		// span the 480x680 rectangle. The mapping is registered with first argument 0.
		AlgorithmInstance.SetAffineCorrection(0, ref pntSrc[0], ref pntDst[0], mDstImgWidth, mDstImgHeight);
		
		// Launch Thread.
		mDetectThread = new Thread(DetectLetters);
		mDetectThread.Start();
	}
	
	// Update is called once per frame
	void Update () {
		// A new frame is copied only after the worker has set mTextureData back to null.
		if (mTextureData == null && mWebCamTexture != null) {
			mTextureData = mWebCamTexture.GetPixels32();
			mTextureWidth = mWebCamTexture.width;
			mTextureHeight = mWebCamTexture.height;
		}
	}
	
	void OnGUI()
	{
		if (mWebCamTexture == null) {
			return;
		}
		
		// The live camera image is drawn first on every GUI pass, so the letter text lands on top.
		GUI.DrawTexture(new Rect(0, 0, mScreenWidth, mScreenHeight), mWebCamTexture, ScaleMode.ScaleToFit);
		
		List<LetterObject> detected_letters = new List<LetterObject>();
		// The flag is not cleared here. It stays set until the worker starts its next pass, so the
		// same results are drawn on every GUI event until then, and nothing is listed while
		// detection runs.
		if (mDetectCompleted) {
			for (int i = 0; i < 64; ++i) {
				// The arrays are read as a zero-terminated list, and with no zero all 64 entries
				// are read.
				if (mDetectedLetters[i] == 0x00) {
					break;
				}
				LetterObject temp = new LetterObject(mDetectedLetters[i], mDetectedColors[i]);
				detected_letters.Add(temp);
			}
		}
		int cnt = detected_letters.Count;
		if (cnt > 0) {
			string str = string.Empty;
			for (int i = 0; i < cnt; ++i) {
				// Any colour other than red, including the black default, gets the second prefix.
				// For example, letter codes 03 01 00 with colour codes 01 02 build "红:C|蓝:A|".
				if (detected_letters[i].mColor == Color.red) {
					str += "红:";
					str += detected_letters[i].mLetter;
					str += "|";
				}
				else {
					str += "蓝:";
					str += detected_letters[i].mLetter;
					str += "|";
				}
			}
			// The text is drawn twice, black at (10,10) and then white at (8,8), so the white text
			// carries an offset dark shadow.
			GUIStyle style = new GUIStyle();
			style.normal.textColor = Color.black;
			style.fontSize = 30;
			GUI.Label(new Rect(10, 10, mScreenWidth - 20, mScreenHeight - 20), str, style);
			
			style.normal.textColor = Color.white;
			style.fontSize = 30;
			GUI.Label(new Rect(8, 8, mScreenWidth - 20, mScreenHeight - 20), str, style);
		}
	}

	void OnDisable () {
		// 当程序离开的时候关闭摄像头
		if (mWebCamTexture != null) {
			mWebCamTexture.Pause();
		}
	}
	
	void OnDestroy () {
		mIsDetecting = false;
		mDetectThread.Abort();
		if (mWebCamTexture != null) {
			mWebCamTexture.Stop();
		}
		Debug.Log("OnDestroy");
	}

	#endregion // N-MonoBehaviour Methods
	
	#region N-Private Interface

	IEnumerator ShowCamera() {
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
		if (Application.HasUserAuthorization(UserAuthorization.WebCam)) {
			WebCamDevice[] devices = WebCamTexture.devices;
			if (devices.Length == 0) {
				yield break;
			}
			// The second camera is used when several exist, otherwise the first. Without
			// permission or devices, mWebCamTexture stays null and OnGUI returns early.
			if (devices.Length > 1) {
				mWebCamName = devices[1].name;
			}
			else {
				mWebCamName = devices[0].name;
			}
			
			mWebCamTexture = new WebCamTexture(mWebCamName, 640, 480, 25);
			// Start capture web camera.
			mWebCamTexture.Play();
			
			mTextureWidth = mWebCamTexture.width;
			mTextureHeight = mWebCamTexture.height;
		}
	}
	
	private void DetectLetters() {
		while (true) {
			if (!mIsDetecting) {
				Debug.Log("Exit Thread.");
				break;
			}
			
			if (mTextureData == null) {
				Thread.Sleep(50);
				continue;
			}
			
			// Frames of other sizes are discarded and a new one requested, since DetectLetters is
			// told the frame is 640x480.
			if (mTextureWidth != 640 || mTextureHeight != 480) {
				mTextureData = null;
				Thread.Sleep(50);
				continue;
			}
			
			mDetectCompleted = false;
			// The final 64 matches the length of both result arrays.
			AlgorithmInstance.DetectLetters(ref mTextureData[0], 640, 480,
			                                ref mDetectedLetters[0], ref mDetectedColors[0], 64);
			mDetectCompleted = true;

			// mTextureData is cleared only after the 50 ms sleep, which limits detection to
			// roughly one frame per 50 ms plus the time of the call.
			Thread.Sleep(50);
			mTextureData = null;
		}
	}

	#endregion // N-Private Interface

}
