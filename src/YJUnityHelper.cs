/*
 * Shows or hides named children of a parent. A null parent or name list does nothing, and names
 * with no matching child are skipped.
 */
using UnityEngine;

public static class YJUnityHelper
{
    public static void SetChildrenActive(Transform parent, bool act, params string[] childrenNames)
    {
        if (parent == null || childrenNames == null)
        {
            return;
        }
        foreach (string childName in childrenNames)
        {
            Transform t = parent.FindChild(childName);
            if (t != null)
            {
                t.gameObject.SetActive(act);
            }
        }
    }

}
