/*
 * Opens a webcam after asking for permission, draws its live feed across the screen and copies one
 * 640×480 frame onto a plane's material. Start creates the target texture and starts the
 * ShowCamera coroutine. Once that coroutine has created and started the WebCamTexture, OnGUI draws
 * it on each GUI pass. Update waits for the feed to report exactly 640×480 and then takes a single
 * snapshot. mTextureData also marks that capture has happened, so the plane's texture is set once
 * and never refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class ValmeLorOpenCam : MonoBehaviour
{
    private WebCamTexture mWebCamTexture;

    private string mWebCamName = string.Empty;

    private Color32[] mTextureData;

    private int mTextureWidth;

    private int mTextureHeight;

    private int mScreenWidth;

    private int mScreenHeight;

    private Color32[] dsTextureData;

    public GameObject plane;

    private Texture2D mTex;

    void Start()
    {
        // 307200 equals 640×480, the same pixel count as mTex.
        dsTextureData = new Color32[307200];
        mTex = new Texture2D(640, 480, TextureFormat.RGBA32, false);
        mScreenWidth = Screen.width;
        mScreenHeight = Screen.height;
        StartCoroutine(ShowCamera());

    }

    void Update()
    {
        // SetPixels32 needs an array that matches mTex's 640×480 size. So capture waits for
        // exactly that size, and a feed at any other resolution is never captured.
        if (mTextureData == null && mWebCamTexture != null && mWebCamTexture.isPlaying && mWebCamTexture.width == 640 && mWebCamTexture.height == 480)
        {
            mTextureData = mWebCamTexture.GetPixels32();
            mTextureWidth = mWebCamTexture.width;
            mTextureHeight = mWebCamTexture.height;
            print("目标长度" + mTextureData.Length);
            print("源长度:" + dsTextureData.Length);
            mTex.SetPixels32(mTextureData);
            mTex.Apply();
            plane.transform.GetComponent<Renderer>().material.mainTexture = mTex;
        }
    }

    void OnGUI()
    {
        if (mWebCamTexture == null)
        {
            return;
        }
        // Draws the live feed inside the screen size cached at Start, scaled to fit while keeping
        // its aspect ratio.
        GUI.DrawTexture(new Rect(0, 0, mScreenWidth, mScreenHeight), mWebCamTexture, ScaleMode.ScaleToFit);
    }

    IEnumerator ShowCamera()
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;
            if (devices.Length == 0)
            {
                yield break;
            }
            // With more than one device the second is used, otherwise the first. If there is no
            // device or permission is denied, mWebCamTexture stays null and OnGUI and Update do
            // nothing.
            if (devices.Length > 1)
            {
                mWebCamName = devices[1].name;
            }
            else
            {
                mWebCamName = devices[0].name;
            }
            // Asks for 640×480 at 25 fps, but the device may deliver another size.
            mWebCamTexture = new WebCamTexture(mWebCamName, 640, 480, 25);
            mWebCamTexture.Play();
            mTextureWidth = mWebCamTexture.width;
            mTextureHeight = mWebCamTexture.height;
        }
    }
}
