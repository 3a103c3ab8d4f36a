using UnityEngine;

public class TestLerp : MonoBehaviour {

    /// <summary>
    /// 线性插值从小数到大数的百分比
    /// </summary>
    public float percent;
    /// <summary>
    /// 小数
    /// </summary>
    public float Bottom;

    public float Top;

    private void Start()
    {
        JiSuanLerp();
    }

    /// <summary>
    /// 计算插值
    /// </summary>
    private void JiSuanLerp()
    {
      // Lerp clamps percent to 0..1; Bottom 0, Top 10, percent 0.3 prints 3.
      float jieguo=  Mathf.Lerp(Bottom, Top, percent);
        print(jieguo);
    }

}
