/*
 * Draws an immediate-mode button. Each click prints ShuRu rounded down, so 10.7 gives 10.
 */
using UnityEngine;

public class TestFloor : MonoBehaviour {

    public float ShuRu = 10f;

    private void OnGUI()
    {
        if (GUI.Button(new Rect(100f, 100f, 100f, 100f), "点击"))
        {
            print(Mathf.FloorToInt(ShuRu));
        }
    }

}
