/*
 * Angle turns Vector2.Angle's 0–180 result into a clockwise angle from 0 to 360, so (1,0) to (0,1)
 * gives 270. IsCritical rolls a random critical hit.
 */
using UnityEngine;

public static class YJMathHelper
{
    //拿到夹角
    public static float Angle(Vector2 from,Vector2 to)
    {
        float f = Vector2.Angle(from, to);
        if (Vector3.Cross(from, to).z > 0)    // "<0"是看z在左还是在右哦,不是看正负哦
            f = 360f - f;
        return f;
    }

    //技能相关的判断 判断是否暴击
    public static bool IsCritical(float rate)
    {
        float val = UnityEngine.Random.Range(0f, 1f);
        return val <= rate;
    }

}
