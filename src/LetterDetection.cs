/*
 * Reads letters and their colours from camera frames with AlgorithmInstance on a worker thread.
 * StartDetection sets things up once: it starts the camera coroutine, maps the four corner points
 * from YQMessageReceiver onto a 480x680 image, and starts the thread. Each frame Update copies a
 * 640x480 frame into mTextureData when the buffer is empty. The worker runs detection on that
 * frame, raises DetectCompleted and clears the buffer. OnGUI turns the result bytes into the
 * Letters list. The two threads share their state only through plain fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class LetterDetection : MonoBehaviour
{
    /// <summary>
    /// Instance creates a GameObject with this component the first time it is read while none
    /// exists.
    /// </summary>
    private static LetterDetection instance;

    public static LetterDetection Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Letter Detection");
                instance = go.AddComponent<LetterDetection>();
            }
            return LetterDetection.instance;
        }
    }     

    /// <summary>
    /// The worker thread sets this to false before each detection call and to true after it; OnGUI
    /// reads it.
    /// </summary>
    public bool DetectCompleted;

    /// <summary>
    /// null when the last detection found nothing or the letters were cleared.
    /// </summary>
    public List<MyLetterObject> Letters; 
    private WebCamTexture mWebCamTexture;

    private string mWebCamName = string.Empty;
    private Color32[] mTextureData;
    private int mTextureWidth;
    private int mTextureHeight;

    private Thread mDetectThread;
    private bool mIsDetecting = true;
    // Set on the main thread each frame, as the camera may only be asked there.
    private bool mIsCamPlaying;

    /// <summary>
    /// Detection output, read up to the first zero byte; at most 64 entries are filled.
    /// </summary>
    private byte[] mDetectedLetters = new byte[64];
    private byte[] mDetectedColors = new byte[64];

    /// <summary>
    /// Used only by the keyboard path in ExtractLetterEditor.
    /// </summary>
    private float cooldown = 0.3f;
    private float currentCooldown;

    private bool isPause = false;
    private bool isStarted = false;

    /// <summary>
    /// Size in pixels of the corrected image that the corner points are mapped onto.
    /// </summary>
    private int mDstImgWidth = 480;
    private int mDstImgHeight = 680;
     
    private void Update()
    {
        // Each frame hands a new camera frame to the worker thread when one is needed.
        ExtractLetterMobile();
    }

    private void OnGUI()
    {
       if(isPause)
            return;

        if (DetectCompleted)
        { 
            // A zero in the first byte means nothing was detected, so Letters becomes null.
            if(mDetectedLetters[0] != 0)
            {
                Letters = new List<MyLetterObject>();
                for (int i = 0; i < mDetectedLetters.Length; ++i)
                {
                    // A zero byte marks the end of the results.
                    if(mDetectedLetters[i] == 0)
                            break;

                    LetterObject letter = new LetterObject(mDetectedLetters[i], mDetectedColors[i]);

                    MyLetterObject l = new MyLetterObject();
                    l.Letter = letter.mLetter.ToString();
                    // Red maps to 0 and any other colour to 1.
                    l.Color = letter.mColor == Color.red ? 0 : 1;

                    // Contains uses the Equals of MyLetterObject, so a given letter and colour
                    // pair is added only once.
                    if(!Letters.Contains(l))
                        Letters.Add(l);
                }
                Debug.LogWarning("===========Letter Detected=========");
                foreach (var l in Letters)
                {
                    Debug.LogWarning(string.Format("Letter is {0}, color is {1}", l.Letter, l.Color == 0 ? "Red" : "Blue"));
                }
                Debug.LogWarning("===========Detected End=========");
            }else
            {
                Letters = null;
            }
        }
    }

    private void ExtractLetterEditor()
    {
        if (isPause)
            return;

        // When the cooldown runs out, the result is cleared. A key press sets currentCooldown to
        // cooldown, so its letter is cleared on the next call.
        currentCooldown += Time.deltaTime;
        if (currentCooldown >= cooldown)
        {
            DetectCompleted = false;
            Letters = null;
        }

        string k = FetchKey();
        if (!string.IsNullOrEmpty(k))
        {
            this.DetectCompleted = true;
            // Range(0, 2) excludes 2, so the colour is 0 or 1.
            Letters = new List<MyLetterObject>() { new MyLetterObject() { Letter = k, Color = UnityEngine.Random.Range(0, 2) } };
            currentCooldown = cooldown;
        }
    }

    private void ExtractLetterMobile()
    {
        if (isPause)
            return;

        mIsCamPlaying = mWebCamTexture != null && mWebCamTexture.isPlaying;
        // Copies only while the buffer is empty, the camera is playing and the frame is 640x480.
        if (mTextureData == null
               && mIsCamPlaying
               && mWebCamTexture.width == 640
               && mWebCamTexture.height == 480)
        {
            mTextureData = mWebCamTexture.GetPixels32();
            mTextureWidth = mWebCamTexture.width;
            mTextureHeight = mWebCamTexture.height;
        }
    }

    public void StartDetection()
    {
        // Also clears a pause left by EndDetection.
        isPause = false;
        StartMobileDetection();
    }

    public void EndDetection()
    {
        EndMobileDetection();
    }

    public void Pause()
    {
        isPause = true;
    }

    public void Resume()
    {
        isPause = false;
    }
    public void ClearLetters()
    {
        Letters = null;
    }

    private int mScreenWidth;
    private int mScreenHeight;
    private void StartMobileDetection()
    {
        // Setup runs once until ExitThreadAndStopCam resets isStarted; later calls only resume.
        if (!isStarted)
        {
            mScreenWidth = Screen.width;
            mScreenHeight = Screen.height;
            StartCoroutine("ShowCamera");

            AlgorithmInstance.SetFilpImage(1);

            float[] srcPts = new float[8];
            float[] dstPts = new float[8];

            // Four x,y corner pairs that map onto the target rectangle below.
            srcPts[0] = YQMessageReceiver.Instance.srcpts[0];
            srcPts[1] = YQMessageReceiver.Instance.srcpts[1];
            srcPts[2] = YQMessageReceiver.Instance.srcpts[2];
            srcPts[3] = YQMessageReceiver.Instance.srcpts[3];
            srcPts[4] = YQMessageReceiver.Instance.srcpts[4];
            srcPts[5] = YQMessageReceiver.Instance.srcpts[5];
            srcPts[6] = YQMessageReceiver.Instance.srcpts[6];
            srcPts[7] = YQMessageReceiver.Instance.srcpts[7];

            // Target corners go clockwise from the top left: (0,0), (480,0), (480,680), (0,680).
            dstPts[0] = 0.0f;
            dstPts[1] = 0.0f; 
            dstPts[2] = mDstImgWidth; 
            dstPts[3] = 0.0f;
            dstPts[4] = mDstImgWidth; 
            dstPts[5] = mDstImgHeight; 
            dstPts[6] = 0.0f;
            dstPts[7] = mDstImgHeight;

            // Each array is passed by reference to its first element.
            AlgorithmInstance.SetAffineCorrection(1, ref srcPts[0], ref dstPts[0], mDstImgWidth, mDstImgHeight);

            // A thread stopped just before ends first, so two never share the buffers.
            if (mDetectThread != null) mDetectThread.Join();
            mIsDetecting = true;
            mDetectThread = new Thread(DetectLetters);
            mDetectThread.Start();
            isStarted = true;
        }
        // Runs on every call, including when setup is skipped.
        Resume();
    }

    private void EndMobileDetection()
    {
        // Only pauses; the thread keeps looping and the camera keeps running until
        // ExitThreadAndStopCam.
        Pause();
    }

    private IEnumerator ShowCamera()
    {
        // Waits for the camera permission request before checking whether it was granted.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            var devices = WebCamTexture.devices;
            if (devices.Length == 0)
            {
                yield break;
            }
            // When more than one camera is present, the second one is used.
            if (devices.Length > 1)
            {
                mWebCamName = devices[1].name;
            }
            else
            {
                mWebCamName = devices[0].name;
            }

            // Asks for 640x480 at the receiver's frame rate. The size checks in Update and in the
            // worker skip any frame of another size.
            mWebCamTexture = new WebCamTexture(mWebCamName, 640, 480, YQMessageReceiver.Instance.camFPS);
            mWebCamTexture.Play();
            mTextureWidth = mWebCamTexture.width;
            mTextureHeight = mWebCamTexture.height;
        }
    }

    
    private void DetectLetters()
    {
        // Loops until mIsDetecting is cleared.
        while (true)
        {
            if (!mIsDetecting)
            {
                Debug.Log("Exit Thread.");
                break;
            }

            if (isPause)
            {
                // Thread.Sleep takes milliseconds, so detectedFPS is used here as a delay in ms.
                Thread.Sleep(YQMessageReceiver.Instance.detectedFPS);
                continue;
            }

            // A frame of the wrong size, or one held when the camera has stopped, is dropped so
            // the main thread can grab a new one.
            if (mTextureData == null || !mIsCamPlaying || mTextureWidth != 640 || mTextureHeight != 480)
            {
                    mTextureData = null;
                    Thread.Sleep(YQMessageReceiver.Instance.detectedFPS);
                    continue;
            }                

            if (mTextureData != null
                && mIsCamPlaying
                && mTextureWidth == 640
                && mTextureHeight == 480)
            {
                // OnGUI reads the result buffers only while DetectCompleted is true, and it is
                // false during this call.
                DetectCompleted = false;
                AlgorithmInstance.DetectLetters(ref mTextureData[0], 640, 480, ref mDetectedLetters[0], ref mDetectedColors[0], 64);
                DetectCompleted = true;                
                Thread.Sleep(YQMessageReceiver.Instance.detectedFPS);
                // Clearing the buffer after the sleep lets Update copy the next frame.
                mTextureData = null;
            }
        }
    }

    private string FetchKey()
    {
        // Keys are checked from A to Z, so if several are released in the same frame, the first in
        // that order wins.
        if(Input.GetKeyUp(KeyCode.A)) return "A";
        if(Input.GetKeyUp(KeyCode.B)) return "B";
        if(Input.GetKeyUp(KeyCode.C)) return "C";
        if(Input.GetKeyUp(KeyCode.D)) return "D";
        if(Input.GetKeyUp(KeyCode.E)) return "E";
        if(Input.GetKeyUp(KeyCode.F)) return "F";
        if(Input.GetKeyUp(KeyCode.G)) return "G";
        if(Input.GetKeyUp(KeyCode.H)) return "H";
        if(Input.GetKeyUp(KeyCode.I)) return "I";
        if(Input.GetKeyUp(KeyCode.J)) return "J";
        if(Input.GetKeyUp(KeyCode.K)) return "K";
        if(Input.GetKeyUp(KeyCode.L)) return "L";
        if(Input.GetKeyUp(KeyCode.M)) return "M";
        if(Input.GetKeyUp(KeyCode.N)) return "N";
        if(Input.GetKeyUp(KeyCode.O)) return "O";
        if(Input.GetKeyUp(KeyCode.P)) return "P";
        if(Input.GetKeyUp(KeyCode.Q)) return "Q";
        if(Input.GetKeyUp(KeyCode.R)) return "R";
        if(Input.GetKeyUp(KeyCode.S)) return "S";
        if(Input.GetKeyUp(KeyCode.T)) return "T";
        if(Input.GetKeyUp(KeyCode.U)) return "U";
        if(Input.GetKeyUp(KeyCode.V)) return "V";
        if(Input.GetKeyUp(KeyCode.W)) return "W";
        if(Input.GetKeyUp(KeyCode.X)) return "X";
        if(Input.GetKeyUp(KeyCode.Y)) return "Y";
        if(Input.GetKeyUp(KeyCode.Z)) return "Z";
        return string.Empty;
    }  

    public void ExitThreadAndStopCam()
    {
        // Clearing isStarted lets the next StartDetection set everything up again, and clearing
        // mIsDetecting ends the worker loop on its next pass.
        isStarted = false;
        mIsDetecting = false;
        if (mWebCamTexture != null && mWebCamTexture.isPlaying)
        {
            mWebCamTexture.Stop();
        }
    }

    void OnDestroy()
    {
        // Pauses first, then ends the thread and stops the camera.
        EndMobileDetection();
        ExitThreadAndStopCam();
    }
}

/// <summary>
/// Two entries are equal when both letter and colour match; List.Contains in OnGUI relies on this.
/// </summary>
public class MyLetterObject : IEquatable<MyLetterObject>
{
    public string Letter;
    public int Color;
    public bool Equals(MyLetterObject other)
    {
        return this.Letter == other.Letter && this.Color == other.Color;
    }
}
