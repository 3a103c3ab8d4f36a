/*
 * Loads a fixed JPEG from the project's Raw folder when the DO button is pressed and runs its
 * pixels through AlgorithmInstance.DetectEdges. It then shows the buffer as the plane's texture.
 * Everything runs inside OnGUI, driven by mIsDetect: the button sets the flag, and the next OnGUI
 * pass loads and processes the image, uploads the buffer and clears the flag. If loading throws,
 * the exception is logged and nothing is uploaded.
 */
using UnityEngine;

public class EdgesDetection : MonoBehaviour {
	#region N-Public Property Members

	public GameObject plane;

	#endregion // N-Public Property Members

	#region N-Private Members

	private Color32[] mTextureData;
	private int mTextureWidth;
	private int mTextureHeight;
	private int mScreenWidth;
	private int mScreenHeight;
	private bool mIsDetect = false;

	#endregion // N-Private Members

	#region N-MonoBehaviour Methods

	// Use this for initialization
	void Start () {
		mScreenWidth = Screen.width;
		mScreenHeight = Screen.height;
	}

	void OnGUI() {
		if (mIsDetect) { // for debug...
			try {
				byte[] file = System.IO.File.ReadAllBytes(Application.dataPath + "/Raw/TestPic.jpg");      //加载图片
				// The 2x2 size only gives LoadImage a texture to fill, so width and height are
				// read after loading.
				Texture2D tt = new Texture2D(2, 2, TextureFormat.RGBA32, false);     //新建空白的纹理
				tt.LoadImage(file);    //tt加载读取的图片的字节数据，大小自适应
				
				mTextureWidth = tt.width;
				mTextureHeight = tt.height;
				mTextureData = tt.GetPixels32();
				// The pixel array goes in by reference to its first element, with the decoded
				// size. The remaining arguments are passed as given, and the same array is
				// uploaded below.
				AlgorithmInstance.DetectEdges(ref mTextureData[0], mTextureWidth, mTextureHeight, 0,
				                              50, 80,
				                              0, 255, 0, 255,
				                              255, 0, 0, 255);
				
			}
			catch(System.Exception e) {
				Debug.Log(e.ToString());          //出现异常则打印
				mIsDetect = false;
			}
		}
		
		if (mIsDetect) {
			// Skipped if loading threw, as the flag was cleared there.
			Texture2D tt = new Texture2D(mTextureWidth, mTextureHeight, TextureFormat.RGBA32, false);
			tt.SetPixels32(mTextureData);
			tt.Apply();
			plane.transform.GetComponent<Renderer>().material.mainTexture = tt;
			mIsDetect = false;
		}
		
		
		if (GUI.Button(new Rect(10, 10, 100, 100), "DO")) {
			mIsDetect = true;
		}
	}

	#endregion // N-MonoBehaviour Methods
}
