/*
 * Prints the assigned RectTransform's world-space position once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestPosition : MonoBehaviour {

    public RectTransform objRectTrans;

    private void Start()
    {
        print(" 该图片的坐标 " + objRectTrans.position);
    }

}
