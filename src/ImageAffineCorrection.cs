/*
 * Shows a corrected view of the camera feed on the plane. Start registers four source corners and
 * a 480x680 destination rectangle with AlgorithmInstance, opens the camera in a coroutine and
 * starts a worker thread. Frames pass through mTextureData: Update copies one only while the field
 * is null. The worker corrects it into mShowData, raises mDetectCompleted and clears the field to
 * ask for the next frame. OnGUI uploads mShowData to mTex whenever the flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Threading;

public class ImageAffineCorrection : MonoBehaviour {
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
	/// The destination size sizes mShowData, mTex and the destination corners in Start, so all
	/// three follow any change here.
	/// </summary>
	private int mDstImgWidth = 480, mDstImgHeight = 680;
	

	#endregion // N-Private Members

	#region N-MonoBehaviour Methods
	// Use this for initialization
	void Start () {
		// Shown once with default pixels so the plane has an output-sized texture before the first
		// result arrives.
		mShowData = new Color32[mDstImgWidth * mDstImgHeight];
		mTex = new Texture2D(mDstImgWidth, mDstImgHeight, TextureFormat.RGBA32, false);
		mTex.SetPixels32(mShowData);
		mTex.Apply();
		plane.transform.GetComponent<Renderer>().material.mainTexture = mTex;
		
		mScreenWidth = Screen.width;
		mScreenHeight = Screen.height;
		StartCoroutine(ShowCamera());

		// Each array holds four x,y pairs. The destination corners are (0,0), (480,0), (480,680)
		// and (0,680), so the source quad in the 640x480 frame fills the whole output.
		float[] pntSrc = new float[8];
		float[] pntDst = new float[8];
		pntSrc[0] = 545; pntSrc[1] = 0;
		pntSrc[2] = 545; pntSrc[3] = 480;
		pntSrc[4] = 150; pntSrc[5] = 380;
		pntSrc[6] = 150; pntSrc[7] = 100;
		pntDst[0] = 0; pntDst[1] = 0;
		pntDst[2] = mDstImgWidth; pntDst[3] = 0;
		pntDst[4] = mDstImgWidth; pntDst[5] = mDstImgHeight;
		pntDst[6] = 0; pntDst[7] = mDstImgHeight;
		// The first argument 1 is the same value later passed to AffineCorrectionImage in
		// DetectLetters.
		AlgorithmInstance.SetAffineCorrection(1, ref pntSrc[0], ref pntDst[0], mDstImgWidth, mDstImgHeight);
		
		// Launch Thread.
		mDetectThread = new Thread(DetectLetters);
		mDetectThread.Start();
	}
	
	// Update is called once per frame
	void Update () {
		// A new frame is taken only after the worker has set mTextureData back to null, which is
		// how the worker asks for the next one.
		if (mTextureData == null && mWebCamTexture != null) {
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
		
		// The worker raises this after each correction, and clearing it here uploads each result
		// once.
		if (mDetectCompleted) {
			Debug.Log("Bralezo Debug Info 999.");
			mDetectCompleted = false;
			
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
	
	/// <summary>
	/// mDetectThread is used without a null check, so this assumes Start ran; the camera is missing
	/// if permission was refused or there is none.
	/// </summary>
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
			// With more than one camera the second one is used, otherwise the first.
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
			Debug.Log("Bralezo Debug Info 2.");
			// OnDestroy clears mIsDetecting, which ends this loop on its next pass.
			if (!mIsDetecting) {
				Debug.Log("Exit Thread.");
				break;
			}
			
			if (mTextureData == null) {
				Thread.Sleep(20);
				continue;
			}
			
			// Frames of any other size are discarded and a new one requested, since the call below
			// is told the frame is 640x480.
			if (mTextureWidth != 640 || mTextureHeight != 480) {
				mTextureData = null;
				Thread.Sleep(20);
				continue;
			}
			
			mDetectCompleted = false;
			// mShowData is passed by reference to its first element and is what OnGUI later
			// uploads. The four 255 values are passed as given.
			AlgorithmInstance.AffineCorrectionImage(ref mTextureData[0], 640, 480,
			                                        1, ref mShowData[0],
			                                        255, 255, 255, 255);
			mDetectCompleted = true;
			
			Thread.Sleep(20);
			// The field is cleared only after the 20 ms sleep, so Update supplies at most one
			// frame per pass.
			mTextureData = null;
		}
	}

	#endregion // N-Private Interface

}
