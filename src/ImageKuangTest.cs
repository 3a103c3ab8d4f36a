/*
 * Runs camera frames through AlgorithmInstance.test on a worker thread and shows the output buffer
 * on the plane. Update copies a frame into mTextureData only while that field is null and the
 * camera plays at 640x480. The worker passes it with mShowData to the call, sets mDetectCompleted,
 * sleeps and clears mTextureData to ask for the next frame. OnGUI uploads mShowData to mTex and
 * puts it on the plane when the flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Threading;

public class ImageKuangTest : MonoBehaviour {
	#region N-Public Property Members

	public GameObject plane;

	#endregion // N-Public Property Members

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
	private bool mDetectCompleted = false;
	private Color32[] mShowData;
	private Texture2D mTex;
	
	/// <summary>
	/// The output size equals the 640x480 frame size requested in ShowCamera, so mShowData holds
	/// one pixel per input pixel.
	/// </summary>
	private int mDstImgWidth = 640, mDstImgHeight = 480;
	

	#endregion // N-Private Members

	#region N-MonoBehaviour Methods
	// Use this for initialization
	void Start () {
		mShowData = new Color32[mDstImgWidth * mDstImgHeight];
		// mTex is not assigned to the plane here, so the plane keeps its own texture until OnGUI
		// handles the first completed result.
		mTex = new Texture2D(mDstImgWidth, mDstImgHeight, TextureFormat.RGBA32, false);
		
		mScreenWidth = Screen.width;
		mScreenHeight = Screen.height;
		StartCoroutine(ShowCamera());
		
		// Launch Thread.
		mDetectThread = new Thread(DetectLetters);
		mDetectThread.Start();
	}
	
	// Update is called once per frame
	void Update () {
		// Copies only while the camera is playing at exactly 640x480, so other sizes are filtered
		// here as well as in DetectLetters.
		if (mTextureData == null && mWebCamTexture != null &&
		    mWebCamTexture.isPlaying && mWebCamTexture.width == 640 &&
		    mWebCamTexture.height == 480) {
			mTextureData = mWebCamTexture.GetPixels32();
			
			mTextureWidth = mWebCamTexture.width;
			mTextureHeight = mWebCamTexture.height;
		}
		
	}
	
	void OnGUI()
	{
		if (mShowData == null) {
			return;
		}
		
		if (mDetectCompleted) {
			mDetectCompleted = false;
			
			// Refresh the texture.
			mTex.SetPixels32(mShowData);
			mTex.Apply();
			plane.transform.GetComponent<Renderer>().material.mainTexture = mTex;
		}
	}

	void OnDisable () {
		// 当程序离开的时候关闭摄像头
		if (mWebCamTexture != null) {
			mWebCamTexture.Pause();
		}
	}
	
	void OnDestroy () {
		// Clearing the flag stops the loop in DetectLetters before the thread is aborted.
		mIsDetecting = false;
		mDetectThread.Abort();
		// The camera is missing if permission was refused or there is none.
		if (mWebCamTexture != null) {
			mWebCamTexture.Stop();
		}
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
				Thread.Sleep(20);
				continue;
			}
			
			if (mTextureWidth != 640 || mTextureHeight != 480) {
				mTextureData = null;
				Thread.Sleep(20);
				continue;
			}
			
			mDetectCompleted = false;
			// The output buffer comes first and the camera frame second, both by reference to
			// their first element, with the 640x480 destination size.
			AlgorithmInstance.test(ref mShowData[0], ref mTextureData[0], mDstImgWidth, mDstImgHeight);
			
			mDetectCompleted = true;
			
			Thread.Sleep(20);
			mTextureData = null;
		}
	}

	#endregion // N-Private Interface

}
